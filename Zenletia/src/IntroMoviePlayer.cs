/*
 * Plays an intro Spine animation and routes its animation events to sound and completion handlers.
 * PlayMovie shows the object and allows skipping only when a stored preference key exists.
 * DownloadPlayMovie reinitializes the skeleton, keeps an end callback and listens for the
 * animation's End event. Update ramps an audio source's volume while a fade is active.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class IntroMoviePlayer : MonoBehaviour
{
	const string INTRO_SPINE_NANME = "intro_01_720x1280_spine";
	public SkeletonAnimation cutSpineAnim;
	public UILabel skipText;
	public AudioClip[] soundEffects;

	[HideInInspector]
	public System.Action<bool> OnMovieComplete;

	System.Action OnEnd;
	bool isPlaying = false;

	bool canSkip;

	AudioSource audioSource;
	bool isAudioFading;
	float fadingFrom;
	float fadingTo;
	float fadingTime;

	void Awake()
	{
		// Awake first runs when PlayMovie activates the object, so the isPlaying flag keeps that
		// activation from hiding it again.
		if (!isPlaying)
		{
			gameObject.SetActive(false);
			if (skipText != null)
				skipText.gameObject.SetActive(false);
		}
	}

	public void PlayMovie()
	{
		OnEnd = null;
		isPlaying = true;

		if(skipText != null)
		{
			if (PlayerPrefs.HasKey("REVISIT_USER2"))
			{
				canSkip = true;
				skipText.gameObject.SetActive(true);
			}
			else
			{
				canSkip = false;
				skipText.gameObject.SetActive(false);
			}
		}

		gameObject.SetActive(true);
	}

	public void DownloadPlayMovie(System.Action end)
	{
		cutSpineAnim.Initialize(true);
		isPlaying = true;
		OnEnd = end;

		if (!cutSpineAnim.gameObject.activeSelf)
			cutSpineAnim.gameObject.SetActive(true);

		if (!gameObject.activeSelf)
			gameObject.SetActive(true);

		cutSpineAnim.state.End += MoviceAnimationState;
	}

	void MoviceAnimationState(Spine.AnimationState state, int trackIndex)
	{
		if (state.GetCurrent(trackIndex) == null) return;
		if (state.GetCurrent(trackIndex).Animation == null) return;

		// When the intro animation ends, playback restarts with the same end callback.
		if (string.Compare(state.GetCurrent(trackIndex).Animation.Name, INTRO_SPINE_NANME) == 0)
		{
			DownloadPlayMovie(OnEnd);
		}
	}

	void OnPlayAnimationSound(int index)
	{
		// Indices are one-based: index 1 plays soundEffects[0], and 0 or anything past the array
		// length is ignored.
		if (index >= 1 && index <= soundEffects.Length)
		{
			if (soundEffects[index - 1] == null) { return; }
			SoundManager.instance.PlayAudioClip(soundEffects[index - 1]);
		}
	}

	void ShowLastText()
	{
		if(OnMovieComplete != null)
			OnMovieComplete(false);

		this.gameObject.SetActive(false);
	}

	void Update()
	{
		if (isAudioFading && (audioSource != null))
		{
			// Lerp clamps its third argument, so the fade finishes one second after fadingTime;
			// fading from 1 to 0 gives 0.5 after half a second.
			float t = Mathf.Clamp01(Mathf.Lerp(fadingFrom, fadingTo, Time.time - fadingTime));
			if (t == fadingTo)
				isAudioFading = false;
			audioSource.volume = t;
			if (t == 0.0f)
				audioSource.Stop();
		}
	}

	void OnPressMovie()
	{
		if (OnEnd != null)
			OnEnd();
	}

	void HideGameObject()
	{
		gameObject.SetActive(false);
	}
}
