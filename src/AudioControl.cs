/*
 * Plays the game's music and sound effects from one object that survives scene loads and is
 * reached through the static aControl. Music can begin with an intro source and then moves to two
 * looping sources. These are started together, one at volume 1 and one silent, so a crossfade
 * between them stays in step. Public methods set flags and start times, and Update uses them each
 * frame to run crossfades, fade-outs and the move from intro to loop. Effects go through a single
 * source with PlayOneShot. The volume sliders are mapped to mixer decibel values, stored in
 * DataManager and copied onto the pause-menu sliders.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class AudioControl : MonoBehaviour {

	/// <summary>
	/// Awake sets this to the first instance, and any later instance destroys itself, so callers
	/// should use this field.
	/// </summary>
	public static AudioControl aControl;

	public AudioMixerGroup amGroupMusic = null;
	public AudioMixerGroup amGroupSFX = null;
	/// <summary>
	/// Scales the decibel value from the slider mapping in SetMusicVolume and SetSfxVolume.
	/// </summary>
	public float volumeSliderCoef = 0.5f;

	public Slider musicSliderInPause = null;
	public Slider sfxSliderInPause = null;


	//for looping bgm
	public AudioClip[] bgmIntro = null;
	private AudioSource bgmIntroChannel = null;
	/// <summary>
	/// Set when loop playback is requested while the intro is still playing, so that Update starts
	/// the loops once the intro ends.
	/// </summary>
	private bool bgmLoopScheduled = false;
	public AudioClip[] bgm = null;
	private AudioSource[] bgmChannel = null;
	/// <summary>
	/// Index of the channel being faded in or kept audible; Update's fade-out also acts only on
	/// this channel.
	/// </summary>
	public int currBgmChanNum = 0;

	//for transition of parallel bgm
	private bool isSwitchingChan = false;
	private float switchStartTime;
	private float switchDuration;
	
	//for loopwise fade out of bgm
	private bool bgmFadingOut = false;
	private float fadeOutStartTime;
	private float fadeOutDuration;


	//====================================================================
	//   SFXs
	//====================================================================
	public AudioClip satfRise;
	public AudioClip satfDrop;
	public AudioClip fundIn;
	public AudioClip fundOut;

	public AudioClip[] matchConnect;
	public AudioClip matchCancel;

	public AudioClip vanish_Type01; //cell_non
	public AudioClip vanish_Type11; //decelerator_non
	public AudioClip shrink_Type11; //decelerator_only
	public AudioClip shrink_Type12; //all_types
	public AudioClip explode_Type13; //bomb_combination

	private AudioSource sfxChannel = null;


	//====================================================================
	//   Methods of Unity standard lifecycle (Awake>Start>Update...)
	//====================================================================

	void Awake() {
		// Keeps the first instance alive across scene loads and destroys any other copy, so only
		// one set of audio sources exists.
		if(aControl == null) {
			DontDestroyOnLoad(gameObject);
			aControl = this;
		}
		else if(aControl != this) {
			Destroy(gameObject);
		}
	}

	void Start() {
		//gain AudioSource components
		bgmIntroChannel = gameObject.AddComponent<AudioSource>();
		bgmIntroChannel.outputAudioMixerGroup = amGroupMusic;
		bgmLoopScheduled = false;
		
		bgmChannel = new AudioSource[2];
		bgmChannel[0] = gameObject.AddComponent<AudioSource>();
		bgmChannel[1] = gameObject.AddComponent<AudioSource>();

		//volume setting
		bgmChannel[0].outputAudioMixerGroup = amGroupMusic;
		bgmChannel[1].outputAudioMixerGroup = amGroupMusic;
		bgmChannel[0].loop = true;
		bgmChannel[1].loop = true;
		// Channel 0 starts audible and channel 1 silent, which matches currBgmChanNum being 0.
		bgmChannel[0].volume = 1;
		bgmChannel[1].volume = 0;
		currBgmChanNum = 0;

		//==============================
		sfxChannel = gameObject.AddComponent<AudioSource>();
		sfxChannel.outputAudioMixerGroup = amGroupSFX;
	}


	void Update() {
		//for fade control of music channels
		if (isSwitchingChan == true) {
			// This is the elapsed fraction of the switch: with a duration of 2 s and 1 s elapsed
			// it is 0.5, and SmoothStep gives 0.5 for both the fade-in and the fade-out.
			// SmoothStep clamps, so after the end the volumes stay at 1 and 0.
			float interp = (Time.time - switchStartTime) / switchDuration;

			bgmChannel[currBgmChanNum].volume = Mathf.SmoothStep(0.0f, 1.0f, interp);
			for (int i = 0; i < bgmChannel.Length; ++i) {
				if (i != currBgmChanNum) {
					// Every channel other than the target fades from 1 to 0, so with two channels
					// this is a crossfade.
					bgmChannel[i].volume = Mathf.SmoothStep(1.0f, 0.0f, interp);
				}
			}

			//when fade is complete
			if (interp >= 1) {
				isSwitchingChan = false;
			}
		}

		//for fade out of music channels
		if (bgmFadingOut == true) {
			float interp = (Time.time - fadeOutStartTime) / fadeOutDuration;

			// Only the current channel is faded, but when the fade ends every channel is stopped.
			bgmChannel[currBgmChanNum].volume = Mathf.SmoothStep(1.0f, 0.0f, interp);

			//when fade is complete
			if (interp >= 1) {
				bgmFadingOut = false;
				
				for (int i = 0; i < bgmChannel.Length; ++i) {
					bgmChannel[i].Stop();
				}
			}
		}


		//for looping music channel
		if (bgmLoopScheduled == true) {
			// Checked every frame; once the intro has finished, both loop channels are started
			// through PlayMusicAllChannel.
			if(bgmIntroChannel.isPlaying == false) {
				bgmLoopScheduled = false;
				PlayMusicAllChannel();
			}
		}


	}


	//====================================================================
	//  Methods of Music
	//====================================================================
	public void LoadBgmIntroClip(int bgmIntroIndex) {
		bgmIntroChannel.clip = bgmIntro[bgmIntroIndex];
	}

	public void PlayBgmIntro() {
		// Does nothing while the loop or the intro is already playing, so repeated calls do not
		// restart the music.
		if(bgmChannel[0].isPlaying == false && bgmIntroChannel.isPlaying == false) {
			bgmIntroChannel.Play();
		}
	}

	public void LoadBgmClip (int channelNum, int bgmIndex) {
		bgmChannel[channelNum].clip = bgm[bgmIndex];
	}

	public void LoadOtherMusicClip(int channelNum, AudioClip newClip) {
		bgmChannel[channelNum].clip = newClip;
	}

	public void SetMusicChannelVolume(int channelNum, float newVolume) {
		bgmChannel[channelNum].volume = newVolume;
	}

	public void PlayMusicAllChannel() {
		// While the intro plays, the start is left to Update. Otherwise both channels are started
		// in the same call, and only if channel 0 is not already playing.
		if (bgmIntroChannel.isPlaying == true) {
			bgmLoopScheduled = true;
		}
		else {
			if (bgmChannel[0].isPlaying == false) {
				bgmChannel[0].Play();
				bgmChannel[1].Play();
			}
		}
	}

	//for music channel change
	public void SwitchMusicChannel(int channelNum, float newSwitchDuration) {
		// A request for the channel that is already current is ignored. Any other request restarts
		// the switch timing from now.
		if (currBgmChanNum != channelNum) {
			currBgmChanNum = channelNum;
			switchDuration = newSwitchDuration;
			switchStartTime = Time.time;
			isSwitchingChan = true;
		}
	}

	//for fade out
	public void FadeOutMusicAllChannel(float newFadeOutDuration) {
		// Ignored when channel 0 is not playing, since then there is nothing to fade.
		if (bgmChannel[0].isPlaying == true) {
			fadeOutDuration = newFadeOutDuration;
			fadeOutStartTime = Time.time;
			bgmFadingOut = true;
		}
	}

	//====================================================================
	//   Methods of SFXs
	//====================================================================
	public void PlaySatfRise() {
		sfxChannel.PlayOneShot(satfRise);
	}
		
	public void PlaySatfDrop() {
		sfxChannel.PlayOneShot(satfDrop);
	}
		
	public void PlayFundIn() {
		sfxChannel.PlayOneShot(fundIn);
	}
		
	public void PlayFundOut() {
		sfxChannel.PlayOneShot(fundOut);
	}
		
	public void PlayMatchConnect(int index) {
		// index must be a valid position in matchConnect.
		sfxChannel.PlayOneShot(matchConnect[index]);
	}
		
	public void PlayMatchCancel() {
		sfxChannel.PlayOneShot(matchCancel);
	}
		
	public void PlayVanish_Type01() {
		sfxChannel.PlayOneShot(vanish_Type01);
	}
		
	public void PlayVanish_Type11() {
		sfxChannel.PlayOneShot(vanish_Type11);
	}
		
	public void PlayShrink_Type11() {
		sfxChannel.PlayOneShot(shrink_Type11);
	}
		
	public void PlayShrink_Type12() {
		sfxChannel.PlayOneShot(shrink_Type12);
	}
		
	public void PlayExplode_Type13() {
		sfxChannel.PlayOneShot(explode_Type13);
	}
		

	public void PauseSFX() {
		sfxChannel.Pause();
	}

	public void ResumeSFX() {
		sfxChannel.UnPause();
	}

	
	// volume slider control in audio mixer
	public void SetMusicVolume(float sliderValue) {
		// Maps the slider linearly to decibels and then scales the result. With the default
		// coefficient, slider 0 gives -80 * 0.5 = -40 dB, slider 8 gives 0 dB and slider 10 gives
		// +10 dB. The mixer must expose a parameter named "musicVol".
		float dbLevel = (sliderValue*10-80) * volumeSliderCoef;
		amGroupMusic.audioMixer.SetFloat("musicVol", dbLevel);
		// The value is stored first so that the pause slider can read it back and show the same
		// setting.
		DataManager.dManager.musicSliderValue = sliderValue;

		UpdateMusicSliderInPause();
	}
	private void UpdateMusicSliderInPause() {
		musicSliderInPause.value = DataManager.dManager.musicSliderValue;
	}

	public void SetSfxVolume(float sliderValue) {
		// Uses the same mapping as music, applied to the mixer parameter "sfxVol".
		float dbLevel = (sliderValue*10-80) * volumeSliderCoef;
		amGroupSFX.audioMixer.SetFloat("sfxVol", dbLevel);
		DataManager.dManager.sfxSliderValue = sliderValue;

		UpdateSfxSliderInPause();
	}
	private void UpdateSfxSliderInPause() {
		sfxSliderInPause.value = DataManager.dManager.sfxSliderValue;
	}


} //the end of AudioControl class
