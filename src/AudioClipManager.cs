/*
 * Holds sound-effect clips set in the Unity inspector and publishes the component through a static
 * field, so other code reaches the clips without a scene reference.
 */
using UnityEngine;

public class AudioClipManager : MonoBehaviour {
	
	public AudioClip fxCollectStar;
	public AudioClip fxBoom;
	public AudioClip fxCollectItem;
	public AudioClip fxCollectCandy;
	public AudioClip fxActiveSkill;
	public AudioClip fxFullEnergy;
	public AudioClip fxHitObject1;
	public AudioClip fxHitObject2;
	public AudioClip fxGrowUp;
	public AudioClip fxTreeFall;
	public AudioClip fxBook;
	public AudioClip fxMonster;
	public AudioClip fxUpgrade;
	public AudioClip fxWarn;
	public AudioClip fxTap;
	public AudioClip fxFastWind;
	public AudioClip fxSwipe;
	public AudioClip lfxSpeedUp;
	public AudioClip fxButton;
	public AudioClip fxToggle;
	public AudioClip fxFallFromSky;
	public AudioClip fxCandyFall;
	public AudioClip lfxScore;
	public AudioClip fxHatching;

	public static AudioClipManager instance;
	
	/// <summary>
	/// Each Awake overwrites instance, so the last component to wake is the one others see.
	/// </summary>
	void Awake(){
		instance = this;
	}
}
