/*
 * Shows how many points the player still needs to reach a stored score, and hides itself once no
 * positive score is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class HightScoreNoticeComp : MonoBehaviour
{
	public RawImage avt;
	public Text showingScoreText;
	float score = 0;

	float meScore {
		get {
			return PlayerControl.instance.GetCurrentScore();
		}
	}


	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

		// While a positive score is set, it displays max(score − current score, 0) and calls
		// MainMenu.SetupBeatScore each frame that this reaches 0.
		if (score > 0) {
			
			showingScoreText.text = ShowingScore().ToString();
			if(ShowingScore() <= 0)
			{
				MainMenu.instance.SetupBeatScore();
			}
			
		} else {
			gameObject.SetActive(false);
		}
	}

	
	public void Init(float score, Texture2D texture) {
		
		avt.texture = texture;
		this.score = score;
	}

	float ShowingScore() {
		
		// For example, a score of 500 and a current score of 320 show 180; a current score of 600
		// shows 0.
		return Mathf.Max(score-meScore,0);
	}
}
