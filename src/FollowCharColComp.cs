/*
 * Handles trigger contacts for a collider that travels with the player and sorts each contact by
 * tag. Enemies and obstructions use up, in order, the absorb skill (enemies only), armor, or the
 * mask, and otherwise start the death sequence. Coins add stars, skill charge, quest progress and
 * bonus stars, items start an eating coroutine, and misc platforms start gate effects. Road pieces
 * are recycled while the player lives. All state is read from and written to shared singletons
 * such as PlayerControl and PlayerStats, and every coroutine is started on this component.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// FollowCharColComp belong FollowChar: used to check if there any coin, item. enemy in that path
/// </summary>


public class FollowCharColComp : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}

	/// <summary>
	/// The enemy/obstruction chain and the coin/item chain are separate if statements, but a
	/// collider has one tag, so at most one branch does anything, apart from the road check at the
	/// end.
	/// </summary>
	void OnTriggerEnter (Collider other)
	{
		// With either god mode flag set, enemy contact has no effect at all.
		if (other.tag == "Enemy" && !PlayerControl.instance.godModeEnable && !PlayerControl.instance.OnGodMode) {
		
			// Absorb wins over armor: the enemy is hidden, counted as a kill and marked as out of
			// the scene, and the player loses nothing.
			if (PlayerControl.instance.sAbsorbEnable) {
				AudioManager.instance.PlaySound (AudioClipManager.instance.fxMonster);
				other.gameObject.SetActive (false);
				PlayerStats.instance.totalEnemyKill++;
				other.GetComponent<EnemyControl> ().isInScene = false;	
			}
			else if (PlayerStats.instance.armor > 0) {
				// With more than one armor point only the first active shield breaks; on the last
				// point every active shield breaks. Example: armor 3 breaks one shield and drops
				// to 2.
				if (PlayerStats.instance.armor > 1) {
					foreach (GameObject shield in PlayerControl.instance.shieldArr) {
						if (shield.activeSelf) {
							shield.GetComponent<ShieldComp> ().BreakShield ();
							break;
						}
					}
				}
				else {
					foreach (GameObject shield in PlayerControl.instance.shieldArr) {
						if (shield.activeSelf) {
							shield.GetComponent<ShieldComp> ().BreakShield ();
						}
					}
				}
				PlayerStats.instance.armor--;
				StartCoroutine (PlayerControl.instance.TemporaryImmortality (0.5f, false));
			}
			else if (PlayerStats.instance.isOnMask) {

				// The mask lets the player survive with smoke and a camera shake, and neither
				// armor nor isOnMask changes here.
				StartCoroutine (PlayerControl.instance.Smoker (PlayerControl.instance.transfomChar, (int)PlayerControl.instance.cType,true, 0.4f));
				MainCameraController.instance.anim.Play ("ShakeCamera");
				AudioManager.instance.PlaySound (AudioClipManager.instance.fxHitObject2);
			}
			else {
			
				// The death sequence only runs while isAlive is true.
				if (PlayerStats.instance.isAlive) {
					string killBy = string.Empty;
					try {
						// The kill name is the enemy's own name for ComeFromBehind enemies and its
						// grandparent's name for the rest.
						if (other.GetComponent<EnemyControl> ().type != EnemyType.ComeFromBehind) {
							killBy = other.transform.parent.parent.name;
						}
						else {
							killBy = other.name;
						}
					}
					catch (UnityException e) {
						throw e;
					}
					AnalyticsController.AnalyticsDead (killBy);
					AudioManager.instance.PlaySound (AudioClipManager.instance.fxHitObject1);
					PlayerStats.instance.GetComponent<Animation> ().Play ("Crash");
					MainCameraController.instance.anim.Play ("ShakeCamera");
					AudioManager.instance.PlaySound (AudioClipManager.instance.fxHitObject2);
					StartCoroutine (PlayerControl.instance.Dead ());
				}
			}
		}
		else if (other.tag == "Obstruction" && !PlayerControl.instance.godModeEnable && !PlayerControl.instance.OnGodMode) {
		
			if (PlayerStats.instance.armor > 0) {
				if (PlayerStats.instance.armor > 1) {
					foreach (GameObject shield in PlayerControl.instance.shieldArr) {
						if (shield.activeSelf) {
							shield.GetComponent<ShieldComp> ().BreakShield ();
							break;
						}
					}
				}
				else {
					foreach (GameObject shield in PlayerControl.instance.shieldArr) {
						if (shield.activeSelf) {
							shield.GetComponent<ShieldComp> ().BreakShield ();
						}
					}
				}
				PlayerStats.instance.armor--;
				StartCoroutine (PlayerControl.instance.TemporaryImmortality (0.5f, false));
			}
			else if (PlayerStats.instance.isOnMask) {

				AudioManager.instance.PlaySound (AudioClipManager.instance.fxHitObject2);
				StartCoroutine (PlayerControl.instance.Smoker (PlayerControl.instance.transfomChar, (int)PlayerControl.instance.cType, true, 0.4f));
				MainCameraController.instance.anim.Play ("ShakeCamera");
			}
			else {
			
				if (PlayerStats.instance.isAlive) {
					string killName = string.Empty;
					try {
						// If the grandparent lookup throws, the exception is swallowed and the
						// analytics call gets an empty name.
						killName = other.transform.parent.parent.name;
					}
					catch (System.Exception) {
					}

					AnalyticsController.AnalyticsDead (killName);
					AudioManager.instance.PlaySound (AudioClipManager.instance.fxHitObject1);
					PlayerStats.instance.GetComponent<Animation> ().Play ("Crash");
					MainCameraController.instance.anim.Play ("ShakeCamera");
					// Unlike enemy deaths, an obstruction death also halves the player's speed.
					PlayerStats.instance.speed /= 2.0f;
					AudioManager.instance.PlaySound (AudioClipManager.instance.fxHitObject2);
					StartCoroutine (PlayerControl.instance.Dead ());
				}
			}
		}



		// Check if colliding coin
		if (other.tag == "Coin") {
			// Example: big and double star both on gives 5; adding the Double skill and
			// sDoubleCoin gives 7; with neither star power on, the base is 1.
			int stars = 0;
			other.gameObject.SetActive (false);
			PlayerStats.instance.ptc.Play ();
			if (PlayerControl.instance.bigStarEnable) {
				stars += 3;		//Acturally 3 star
			}
			if (PlayerControl.instance.doubleStarEnable) {
				stars += 2;		//Acturally 2 star
			}
			if (!PlayerControl.instance.bigStarEnable && !PlayerControl.instance.doubleStarEnable) {
				stars += 1;		//Acturally normal star
			}
			if (PlayerControl.instance.skillType == SkillType.Double)
				stars += 1;
			if (PlayerControl.instance.sDoubleCoinEnable)
				stars += 1;
			// The charge step that follows runs only below 100, so one gain can push it past 100:
			// charge 95 plus skillCharging 10 with a skillBonus of 50 gives 110.
			PlayerStats.instance.stars += stars;

			// Increase Player skillCharge
			if (PlayerStats.instance.skillCharge < 100 && !PlayerControl.instance.skillInUse && PlayerControl.instance.skillType != SkillType.Double)
				PlayerStats.instance.skillCharge += ConfigGameplay.instance.skillCharging + 
													ConfigGameplay.instance.skillCharging * PlayerControl.instance.skillBonus / 100;
			// Animate star animation and play audio
			MainMenu.instance.starText.GetComponent<Animation> ().Play ();
			AudioManager.instance.PlaySoundCollectStar ();

			// A star quest counts one per pickup whatever the star value, and any pickup resets a
			// FLyWithoutStar quest.
			if (DailyQuestComp.instance.qType == QuestType.Star) {
				DailyQuestComp.instance.IncreaseCurQuestState (1);
			}
			if (DailyQuestComp.instance.qType == QuestType.FLyWithoutStar) {
				DailyQuestComp.instance.ResetQuestState ();
			}

			// Increase Bonus Coin
			if (PlayerControl.instance.magnetEnable)
				PlayerControl.instance.bonusStarDuringGame += stars * PlayerControl.instance.magnetStarBonus / 100f;
			// The four bonuses stack and each adds a fraction of stars as a float: 2 stars with a
			// bonus of 50 adds 1.0.
			if (PlayerControl.instance.isOnSuperSpeed)
				PlayerControl.instance.bonusStarDuringGame += stars * PlayerControl.instance.fastForwardStarBonus / 100f;
			if (PlayerControl.instance.shieldEffect.activeSelf)
				PlayerControl.instance.bonusStarDuringGame += stars * PlayerControl.instance.armorBonus / 100f;
			if (PlayerControl.instance.godModeEnable)
				PlayerControl.instance.bonusStarDuringGame += stars * PlayerControl.instance.godBonus / 100f;

		}
		else if (other.tag == "Item") {
			PlayerStats.instance.totalItem++;
			// The enumerator is stored under the item type name only if that key is absent, so a
			// later item of the same type runs but leaves the first stored enumerator in place.
			IEnumerator ie = PlayerControl.instance.ItemEating (other.GetComponent<ItemComp> ().type, other.GetComponent<ItemComp> ());
			if (!PlayerControl.instance.itemInst.ContainsKey (other.GetComponent<ItemComp> ().type.ToString ())) {
				PlayerControl.instance.itemInst.Add (other.GetComponent<ItemComp> ().type.ToString (), ie);
			}
			StartCoroutine (ie);
			// The object is hidden only after all ItemComp reads above are done.
			other.gameObject.SetActive (false);
			if (PlayerControl.instance.GetComponent<Animation> ().IsPlaying ("CreateItem"))
				PlayerControl.instance.GetComponent<Animation> ().Stop ("CreateItem");
		}
        // Check if colliding misc object
        if(other.tag == "MiscPlatform")
        {	
            // Each misc type is checked independently, and the wind sound plays for any
            // MiscPlatform even if no type matched.
            if(other.GetComponent<MiscPlatformComp>().type == MiscType.SpeedGate)
            {
                StartCoroutine(PlayerControl.instance.SpeedUpGate());
                if(DailyQuestComp.instance.qType == QuestType.SpeedGate)
                {
                    DailyQuestComp.instance.IncreaseCurQuestState(1);
                }
            }
            if(other.GetComponent<MiscPlatformComp>().type == MiscType.PoisonGas)
            {
                StartCoroutine(PlayerControl.instance.PoisonGas());
            }
            if (other.GetComponent<MiscPlatformComp>().type == MiscType.JumpGate)
            {
                StartCoroutine(PlayerControl.instance.JumpHigh());

            }
            AudioManager.instance.PlaySound(AudioClipManager.instance.fxFastWind);
        }
		// Road pieces are recycled only while the player is alive.
		if (PlayerStats.instance.isAlive) {
			if (other.tag == "Road") {
				GameController.instance.RoadReset (other.gameObject);

			}			
		}

    }
}
