using UnityEngine;
using Zenletia.Support;

namespace Zenletia.Game {
	/// <summary>
	/// The clock and state of the play, on the Ingame "GameManager" object. The time left is the
	/// stage time plus extensions minus the time passed; it runs while the play is on (and during
	/// the +3 seconds). When it is up the play is frozen once if the freezer was bought, then
	/// extended once by the +3 seconds item if equipped, and otherwise failed.
	/// </summary>
	public class TimeManager : MonoBehaviour {

		enum State {
			STOP,		// before the play
			TRANSITION,	// the start-of-level effect
			PLAY,
			PAUSE,
			FREEZED,	// time is up, the freeze clock counts down
			PLUS_TIME,	// time is up, the +3 seconds run
			CLEAR,
			FAIL,
		}

		/// <summary>Time of the stage, in seconds: its map's time (MapData), taken at the start.</summary>
		public float limitTime;
		/// <summary>The clock shown while the play is frozen.</summary>
		public FreezedClock freezedClock;
		/// <summary>Seconds the freeze clock counts down.</summary>
		public int freezeSeconds = 5;

		// Time extension items used in this play, sent with the save.
		[HideInInspector] public bool timeExtendItem10Used;
		[HideInInspector] public bool timeExtendItem20Used;
		[HideInInspector] public bool timeExtend2Item10Used;
		[HideInInspector] public bool timeExtend2Item20Used;

		State state = State.STOP;
		double passedTime;
		double extendedTime;
		bool freezeUsed;
		bool plusTimeUsed;

		/// <summary>Whole seconds left (rounded up, never below 0), as sent with the save.</summary>
		public string remainSeconds {
			get { return Mathf.CeilToInt(Mathf.Max(0f, RemainTime)).ToString(); }
		}

		float RemainTime {
			get { return (float)(limitTime + extendedTime - passedTime); }
		}

		void Start() {
			limitTime = MapData.instance.GetTime();
		}

		void Update() {
			if (state != State.PLAY && state != State.PLUS_TIME) {
				return;
			}
			passedTime += Time.deltaTime;
			if (RemainTime <= 0f) {
				TimeUp();
			}
		}

		void TimeUp() {
			if (state == State.PLAY && !freezeUsed && freezedClock != null && LocalInfo.instance.User.gameFreezerPurchased) {
				freezeUsed = true;
				state = State.FREEZED;
				freezedClock.Initialize();
				freezedClock.SetClockTimer(freezeSeconds);
				freezedClock.StartCoroutine(freezedClock.StartClockTimer());
			} else if (!plusTimeUsed && SharedData.instance.gameStart_Plus3SecItemEquipped) {
				GetComponent<GameManager>().plusTime.Play();
			} else {
				state = State.FAIL;
				GetComponent<GameManager>().Fail();
			}
		}

		/// <summary>
		/// Counts time that passed outside the running clock (the frozen seconds).
		/// </summary>
		public void AddPassedTime(float seconds) {
			passedTime += seconds;
		}

		/// <summary>
		/// Adds (or, when negative, takes away) time left.
		/// </summary>
		public void ExtendTime(float seconds) {
			extendedTime += seconds;
		}

		/// <summary>
		/// Runs the clock; an ended play stays ended.
		/// </summary>
		public void SetPlay() {
			if (state == State.CLEAR || state == State.FAIL) {
				return;
			}
			state = State.PLAY;
		}

		internal void SetTransition() {
			state = State.TRANSITION;
		}

		internal void SetPause() {
			state = State.PAUSE;
		}

		internal void SetClear() {
			state = State.CLEAR;
		}

		/// <summary>
		/// The +3 seconds, once per play: time is up, so the clock is set to run on for that long.
		/// </summary>
		internal void StartPlusTime(float seconds) {
			plusTimeUsed = true;
			extendedTime += seconds - (limitTime + extendedTime - passedTime);
			state = State.PLUS_TIME;
		}

		public bool IsStop() { return state == State.STOP; }
		public bool IsTransition() { return state == State.TRANSITION; }
		public bool IsPlay() { return state == State.PLAY; }
		public bool IsPause() { return state == State.PAUSE; }
		public bool IsFreezed() { return state == State.FREEZED; }
		public bool IsPlusTime() { return state == State.PLUS_TIME; }
		public bool IsClear() { return state == State.CLEAR; }
		public bool IsFail() { return state == State.FAIL; }
	}
}
