/*
 * Holds gameplay tuning values set in the Inspector, plus live copies that a run changes. Awake
 * copies the base speed and rates into the cur fields. StartRaiseRate then raises the three spawn
 * rates as the player's distance passes successive thresholds. Reset stops that and restores the
 * base values.
 */
using UnityEngine;

public class ConfigGameplay : MonoBehaviour {

	public static ConfigGameplay instance;

	public int gachaPrice;

	public float originSpeed = 80;
	public float speedIncreasePerSecond = 0.5F;
	public float maxSpeed = 100;

	public float rateSunFlowerRised = 80;
	public float maxRateSunFlowerRised = 100;

	public float rateFallingTree = 50;
	public float maxRateFallingTree = 100;

	public float rateBehindEnemy = 20;
	public float maxRateBehindEnemy = 50;


	public float timeRandomBehindEnemy = 20;
	public float distanceToRaiseRate = 100;

	[HideInInspector]
	public float curOriSpeed;
	[HideInInspector]
	public float curRateSunFlowerRised;
	[HideInInspector]
	public float curRateFallingTree;
	[HideInInspector]
	public float curRateBehindEnemy;

	public float rateCandy = 5;
	public float rateItem = 10;

	public float skillCharging = 1;
	public float flashSkillSpeed = 150;
	public float speedJumpUpDown = 70;

	public float timeChangeArea;

	private int timeCheck = 1;
	public int timeCheckAds = 10;

	void Awake(){
		instance = this;
		curOriSpeed = originSpeed;
		curRateSunFlowerRised = rateSunFlowerRised;
		curRateBehindEnemy = rateBehindEnemy;
		curRateFallingTree = rateFallingTree;
	}

	public void StartRaiseRate (){
		// The method is found by its name string, so renaming RaiseRate breaks this call; it first
		// runs after one second and then every second.
		InvokeRepeating ("RaiseRate", 1, 1);
	}

	/// <summary>
	/// With distanceToRaiseRate 100, the first raise needs distance over 100, the next over 200,
	/// and so on. Each call makes at most one step, so a big jump in distance is caught up one step
	/// per second. A rate stops at its max, e.g. 80 to 100 in 20 steps.
	/// </summary>
	void RaiseRate (){
		//ESTIMATE THE DISTANCE RUN, RAISE RATE :

			if (PlayerStats.instance.distance > distanceToRaiseRate * timeCheck ) {
				if (curRateSunFlowerRised < maxRateSunFlowerRised) {
						curRateSunFlowerRised ++ ;
					}
				if (curRateFallingTree < maxRateFallingTree) {
										curRateFallingTree ++ ;
								}
				if (curRateBehindEnemy < maxRateBehindEnemy) {
										curRateBehindEnemy ++ ;
								}
				
				timeCheck ++;
			}
	}

	public void Reset (){
		CancelInvoke ("RaiseRate");
		curOriSpeed = originSpeed;
		curRateSunFlowerRised = rateSunFlowerRised;
		curRateBehindEnemy = rateBehindEnemy;
		curRateFallingTree = rateFallingTree;
		timeCheck = 1;
	}
}
