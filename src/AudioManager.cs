using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Singleton audio hub. fxSound plays one-shot effects and loopingSound plays the first loop. Extra
/// loop sources are added to this GameObject when the first one is busy.
/// </summary>
public class AudioManager : MonoBehaviour {

	public AudioSource fxSound;//source to play game sound(like sound of jump character,
	//sound of jump ... : because we need ,at the some time , can only play the single sound or loop sounds(chacracter fly ,sheep sound : BAA ... so we cannot use a source to play all sound
	public AudioSource musicSource;//source to play background music
	public AudioSource loopingSound; //source to play looping sound  fx

	public static AudioManager instance;//singleton => to call this class fron other class using : AudioManager.instance.;

	public bool isSoundOn;
	public bool isMusicOn;

	bool isIncreasePitch;
	List<AudioSource> loopings = new List<AudioSource> (); // in games , we can have many loop sounds can be played at the same time : coin sound , star sound : we need to create list for the looping sound

	float timeLastContineousStar ; // time we last play the continnous  star
	float timeLastStar; // the time we play the last star  - to calculate pitch of the star sound

	// Use this for initialization
	void Awake () {
		instance = this;

		// A missing key counts as on, and any stored value other than 1 means off.
		isSoundOn = PlayerPrefs.GetInt ("Sound", 1) == 1 ? true : false;
		isMusicOn = PlayerPrefs.GetInt ("Music", 1) == 1 ? true : false;
	}

	//use this for intialization
	void Start()
	{
		//play start backrground music (music)
		PlayMusic();
	}

	// Update is called once per frame
	void Update () {
	}


	//input : the AudioClip to play
	//basic function to play  Souce (can be play jump sound , coin sound...)
	public void PlaySound(AudioClip clip){
		//if we want to turn sound option off : ex : mute option : 

		if (!isSoundOn)
			return;

		// Reset here so a pitch raised by the star chain does not carry over to other effects.
		fxSound.pitch = 1;  //this pitch indicate the speed of audio . 
		fxSound.PlayOneShot (clip);// play audio (only once) , we also have playloop, runonly once : not loop

	}

	//input : AudioClip to play
	public void PlayLoopingSound(AudioClip clip){
		//if we want to turn sound option off : ex : mute option : 

		if (!isSoundOn)
			return;

		// The dedicated source is used first, and extra sources are used or created only while it
		// is busy.
		if (!loopingSound.isPlaying) { // if the loop sound out of looping sound
			loopingSound.clip = clip;
			loopingSound.Play (); //play loop sound
		} else {
			bool playable = false;
			if(loopings.Count>0){
				//Has some looping sound playing
				foreach (AudioSource audio in loopings) {
					if (!audio.isPlaying) {
						audio.clip = clip;
						audio.Play ();
						playable = true;
					}

				}

				if (!playable) {
					// Sources added here are never removed, so the list grows to the peak number
					// of loops played at once.
					AudioSource audio = gameObject.AddComponent<AudioSource> ();

					audio.loop = true;
					audio.clip = clip;
					audio.Play ();

					loopings.Add (audio); // then we add loop sound to list
				}
			}else{
				//add the firt one
				AudioSource audio = gameObject.AddComponent<AudioSource> ();

				audio.loop = true;
				audio.clip = clip;
				audio.Play ();

				loopings.Add (audio); // then we add loop sound to list
			}


		}
	}

	//stopping the looping sound (the direct way
	public void StopLoopingSound (){
		// The dedicated source and the extra sources in loopings are all stopped.
		if (loopingSound.isPlaying) {//if looping is running : stop it
			loopingSound.Stop ();
		}
		foreach (AudioSource audio in loopings) {
			audio.Stop ();
		}
	}

	//called once a star is collected

	public void PlaySoundCollectStar (){
		if (!isSoundOn)
			return;
		
		AudioClip clip = AudioClipManager.instance.fxCollectStar; // play the star sound (with increasing pitch functiom)

		// Calls less than 0.1 s after the last accepted star are dropped, so one pickup that fires
		// the trigger several times plays once.
		if (Time.time - timeLastStar < 0.1f){ // most be <0.1f - because : we call this function at the collectable (star) : Trigger
			//so this function got called continuously in the time that we got trigger but not overlap : the time between collecting the stars

			return;
		}

		timeLastStar = Time.time;

		//continuousStar : the time that isplay star continuously 

		if (fxSound.pitch > 1 && Time.time > timeLastContineousStar + 1) { // only increase the star , if it not from the first and after 1 secs (1 seconds has eslap without collect)
			fxSound.pitch = 1;
		}
		timeLastContineousStar = Time.time;


		// Each star adds 0.01, so a chain climbs 1.01, 1.02 and on to about 1.05, then holds
		// there.
		if (fxSound.pitch < 1.05f) { //max star sound 
			fxSound.pitch += 0.01f; //increase the pitch of the sound : the sound faster
		}

		fxSound.PlayOneShot (clip); // play the star sound specified
	}

	//asume play background music in game

	public void PlayMusic(){

		// Does nothing when music is off, already playing or has no clip assigned.
		if (!isMusicOn)
			return;
		
		if (musicSource.isPlaying)
			return;

		if (musicSource.clip == null)
			return;

		musicSource.Play ();
	}

	//pause music
	public void PauseMusic(){
		if (musicSource.isPlaying) {
			musicSource.Pause ();
		}
	}

	// stop background music
	public void StopMusic (){
		if (musicSource.isPlaying) {
			musicSource.Stop ();
		}
	}
}
