/*
 * Handles whatever the player's trigger collider touches, sorted by the other collider's tag.
 * While the player is alive, coins add stars, skill charge and quest progress, and items start
 * their effect coroutine. Obstructions and enemies halve speed unless god mode is on. Misc
 * platforms start gate, gas or jump coroutines.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class NearMissColComp : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
    void OnTriggerEnter(Collider other)
    {
        if (PlayerStats.instance.isAlive)
        {
            if (other.tag == "Coin") {
                other.gameObject.SetActive(false);
                PlayerStats.instance.ptc.Play();                
                // Bonuses add up: big star gives 3, double star 2, both 5, neither 1. The Double
                // skill and the coin doubler then each add 1, so double star with both extras
                // makes a coin worth 2 + 1 + 1 = 4.
                if (PlayerControl.instance.bigStarEnable)
                    PlayerStats.instance.stars += 3;
                if (PlayerControl.instance.doubleStarEnable)
                    PlayerStats.instance.stars += 2;
                if (!PlayerControl.instance.bigStarEnable && !PlayerControl.instance.doubleStarEnable)
                    PlayerStats.instance.stars += 1;

                if (PlayerControl.instance.skillType == SkillType.Double)
                {
                    PlayerStats.instance.stars += 1;
                }
                if (PlayerControl.instance.sDoubleCoinEnable)
                    PlayerStats.instance.stars += 1;
                // The check runs before the add, so charge can pass 100; with skillCharging 10 and
                // skillBonus 20, each coin adds 10 + 10 * 20 / 100 = 12.
                if (PlayerStats.instance.skillCharge < 100 && !PlayerControl.instance.skillInUse && PlayerControl.instance.skillType != SkillType.Double)
                {
                    PlayerStats.instance.skillCharge += ConfigGameplay.instance.skillCharging + ConfigGameplay.instance.skillCharging * PlayerControl.instance.skillBonus / 100;
                }

                MainMenu.instance.starText.GetComponent<Animation>().Play();
                AudioManager.instance.PlaySoundCollectStar();
                if (DailyQuestComp.instance.qType == QuestType.Star)
                    DailyQuestComp.instance.IncreaseCurQuestState(1);
                // Collecting any star restarts a fly-without-stars quest.
                if (DailyQuestComp.instance.qType == QuestType.FLyWithoutStar)
                    DailyQuestComp.instance.ResetQuestState();
            } else if (other.tag == "Item") {
                PlayerStats.instance.totalItem++;
                var item = PlayerControl.instance.ItemEating(other.GetComponent<ItemComp>().type, other.GetComponent<ItemComp>());
                // Only the first coroutine per item type name is kept in itemInst; later ones
                // still start but are not stored.
                if(!PlayerControl.instance.itemInst.ContainsKey(other.GetComponent<ItemComp>().type.ToString()))
                    PlayerControl.instance.itemInst.Add(other.GetComponent<ItemComp>().type.ToString(), item);
                StartCoroutine(item);

                other.gameObject.SetActive(false);
                if (PlayerControl.instance.GetComponent<Animation>().IsPlaying("CreateItem"))
                    PlayerControl.instance.GetComponent<Animation>().Stop("CreateItem");
            }
        }
        // Hits apply whether or not the player is alive; halving takes a speed of 40 down to 20.
        if (other.tag == "Obstruction" || other.tag == "Enemy") {
            if (!PlayerControl.instance.godModeEnable && !PlayerControl.instance.OnGodMode) {
                MainCameraController.instance.anim.Play("ShakeCamera");
                PlayerStats.instance.speed /= 2;
                AudioManager.instance.PlaySound(AudioClipManager.instance.fxHitObject2);
                PlayerControl.instance.SideCollision();
            }
        }
        if (other.tag == "MiscPlatform") {
            if (other.GetComponent<MiscPlatformComp>().type == MiscType.SpeedGate) {
                // These coroutines run on this component, so they stop if its object is disabled
                // or destroyed.
                StartCoroutine(PlayerControl.instance.SpeedUpGate());
                if (DailyQuestComp.instance.qType == QuestType.SpeedGate)
                    DailyQuestComp.instance.IncreaseCurQuestState(1);
            }
            if (other.GetComponent<MiscPlatformComp>().type == MiscType.PoisonGas) {
                StartCoroutine(PlayerControl.instance.PoisonGas());
            }
            if (other.GetComponent<MiscPlatformComp>().type == MiscType.JumpGate) {
                StartCoroutine(PlayerControl.instance.JumpHigh());
            }
            // The wind sound plays for every misc platform, whatever its type.
            AudioManager.instance.PlaySound(AudioClipManager.instance.fxFastWind);
        }
    }
}
