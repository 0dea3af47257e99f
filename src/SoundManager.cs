/*
 * Plays sound effects and looping music from one persistent SoundManager GameObject. Sound and
 * vibration switches gate playback; Init reads them from PlayerPrefs, defaulting to on, and the
 * setters save them back.
 */
using UnityEngine;

public class SoundManager : SingleBase<SoundManager>
{
	GameObject soundObj;
	GameObject SoundObj {
		get {
			if (soundObj == null) {
				soundObj = new GameObject("SoundManager");
				Object.DontDestroyOnLoad(soundObj);
			}
			return soundObj;
		}
	}

	bool isSound;
	bool isVibrate;

	public bool IsSound {
		get { return isSound; }
		set { 
			isSound = value;
			PlayerPrefsTools.SetData(PlayerPrefsKey.SoundKey, value);
		}
	}

	public bool IsVibrate {
		get { return isVibrate; }
		set { 
			isVibrate = value;
			PlayerPrefsTools.SetData(PlayerPrefsKey.VibrateKey, value);
		}
	}

	AudioSource soundSource;
	AudioSource musicSource;

	public void Init()
	{
		isSound = PlayerPrefsTools.GetData(PlayerPrefsKey.SoundKey, true);
		isVibrate = PlayerPrefsTools.GetData(PlayerPrefsKey.VibrateKey, true);
	}

	public void PlaySound(SoundName soundName, bool isBgm = false)
	{
		if (IsSound) {
			AudioClip audio = ResourcesManager.GetAudioClip(soundName.ToString());
			if (audio == null) {
				return;
			}
			// Music uses its own source, so a new track replaces the clip and loops, while effects
			// go through PlayOneShot on a second source and can overlap.
			if (isBgm) {
				if (musicSource == null) {
					musicSource = SoundObj.AddComponent<AudioSource>();
				}
				musicSource.clip = audio;
				musicSource.loop = true;
				musicSource.Play();
			} else {
				if (soundSource == null) {
					soundSource = SoundObj.AddComponent<AudioSource>();
				}
				soundSource.PlayOneShot(audio);
			}
		}
	}

	public void Vibrate()
	{
		if (IsVibrate) {
			VibrateManager.Vibrate(100);
		}
	}
}
