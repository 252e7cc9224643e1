/*
 * Plays sounds and music from the "sound" asset bundle through one AudioSource that Awake adds.
 * PlayBGM and StopBGM remember the name they replace, and RestoreBGM plays that name again.
 */
using UnityEngine;
using Zenletia.Support;

/// <summary>
/// Plays sound effects and background music from the "sound" bundle through its AudioSource; the
/// music that a PlayBGM replaced comes back with RestoreBGM.
/// </summary>
public class SoundManager : SingletonGameobject<SoundManager>
{
	private AudioSource audioSource;
	private string currentBGM;
	private string previousBGM;

	private void Awake()
	{
		_dontDestroyOnLoad();
		audioSource = gameObject.AddComponent<AudioSource>();
	}

	public void PlaySound(string soundName, bool loop = false)
	{
		if (string.IsNullOrEmpty(soundName))
		{
			return;
		}
		TLog.Log("SoundManager> PlaySound " + soundName + (loop ? " (loop)" : string.Empty));
		PlayAudioClip(AssetBundleManager.instance.LoadFrom<AudioClip>("sound", soundName, true));
	}

	public void PlayAudioClip(AudioClip clip)
	{
		if (clip == null)
		{
			return;
		}
		TLog.Log("SoundManager> PlayAudioClip " + clip.name);
		audioSource.PlayOneShot(clip);
	}

	public void PlayBGM(string bgmName)
	{
		// Asking for the music already playing neither restarts it nor overwrites previousBGM.
		if (bgmName == currentBGM)
		{
			return;
		}
		previousBGM = currentBGM;
		currentBGM = bgmName;
		TLog.Log("SoundManager> PlayBGM " + bgmName);
		audioSource.clip = AssetBundleManager.instance.LoadFrom<AudioClip>("sound", bgmName, true);
		audioSource.Play();
	}

	public void StopBGM()
	{
		audioSource.Stop();
		previousBGM = currentBGM;
		currentBGM = null;
	}

	public void RestoreBGM()
	{
		// After PlayBGM("a") then PlayBGM("b"), RestoreBGM plays "a" and leaves "b" as previous,
		// so a second RestoreBGM brings "b" back.
		if (!string.IsNullOrEmpty(previousBGM))
		{
			PlayBGM(previousBGM);
		}
	}
}
