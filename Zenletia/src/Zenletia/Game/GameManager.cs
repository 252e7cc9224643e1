using System;
using System.Collections.Generic;
using UnityEngine;
using Zenletia.Model;

namespace Zenletia.Game {
	/// <summary>
	/// The play of one stage, on the Ingame "GameManager" object beside TimeManager and
	/// ResultManager. It starts the play after the start-of-level effect, keeps the figures the
	/// save sends, pauses and resumes, and when the play is cleared or failed shows the result
	/// animation and starts the result (ResultManager.Init).
	/// </summary>
	public class GameManager : MonoBehaviour {

		/// <summary>The "ResultAnimation" object, shown when the play ends.</summary>
		public GameObject resultAnimation;
		/// <summary>Parent of the start-of-level effect naming the equipped items.</summary>
		public GameObject effectLayer;
		/// <summary>The +3 seconds item, played when time runs out with the item equipped.</summary>
		public PlusTime plusTime;

		// Figures of the play, sent with the save.
		[HideInInspector] public List<GoodsType> usedItems = new List<GoodsType>();
		[HideInInspector] public int missionComboCount;
		[HideInInspector] public int removedBlockCount;
		[HideInInspector] public int removedExpBlockCount;
		[HideInInspector] public int clearSpadeBlockCount;
		[HideInInspector] public int clearHeartBlockCount;
		/// <summary>Milliseconds since the Unix epoch (UTC) when the play started.</summary>
		[HideInInspector] public long startTime;

		TimeManager timeManager;
		GameLogic gameLogic;
		bool cleared;
		// Board input is taken only while this is set.
		bool touchEnabled = true;

		void Start() {
			timeManager = GetComponent<TimeManager>();
			gameLogic = GetComponent<GameLogic>();
			startTime = (DateTime.UtcNow.Ticks - new DateTime(1970, 1, 1).Ticks) / TimeSpan.TicksPerMillisecond;

			FirecrackerController.instance.Initialize(this, gameLogic, timeManager);

			// The timer runs once the effect naming the equipped items has played (at once
			// when none is equipped).
			timeManager.SetTransition();
			EasyModeEffectController.Prepare(this, timeManager, gameLogic, effectLayer);
			EasyModeEffectController.Play(timeManager.SetPlay);
		}

		public bool GetCleared() {
			return cleared;
		}

		/// <summary>
		/// Stops the timer and the board input while the play runs, and shows the pause layer
		/// (the back key closes it and continues).
		/// </summary>
		public void Pause() {
			if (timeManager.IsPlay()) {
				timeManager.SetPause();
				DisableTouch();
				SceneManager.instance.ShowLayer("PauseLayer", SceneManager.HidePrevLayerType.NONE);
			}
		}

		/// <summary>
		/// Resumes a paused play. From the back key, its pressed flag is cleared as well.
		/// </summary>
		public void Continue(bool fromBackButton) {
			if (fromBackButton) {
				SceneManager.instance.backButtonPressed = false;
			}
			if (timeManager.IsPause()) {
				EnableTouch();
				timeManager.SetPlay();
			}
		}

		public void DisableTouch() {
			touchEnabled = false;
		}

		public void EnableTouch() {
			touchEnabled = true;
		}

		/// <summary>
		/// Clears the stage at once (developer console).
		/// </summary>
		public void Clear() {
			if (timeManager.IsClear() || timeManager.IsFail()) {
				return;
			}
			cleared = true;
			timeManager.SetClear();
			EndPlay();
		}

		/// <summary>
		/// Called by the TimeManager when time is up and nothing extends it.
		/// </summary>
		internal void Fail() {
			cleared = false;
			EndPlay();
		}

		/// <summary>
		/// A free hint (developer console); there is no board to show it on, so it does nothing.
		/// </summary>
		public void UseFreeHint() {
		}

		/// <summary>
		/// A free shuffle (developer console); there is no board to shuffle, so it does nothing.
		/// </summary>
		public void UseFreeShuffle(bool withEffect) {
		}

		/// <summary>
		/// A free hammer (developer console); there is no board block to break, so it does nothing.
		/// </summary>
		public void UseFreeHammer() {
		}

		/// <summary>
		/// Drops the player's block selection; there is no board selection, so it does nothing.
		/// </summary>
		public void ClearSelectedBlockStack() {
		}

		/// <summary>
		/// The play is over: board input stops, the result animation plays and the result is saved
		/// meanwhile.
		/// </summary>
		void EndPlay() {
			DisableTouch();
			resultAnimation.SetActive(true);
			GetComponent<ResultManager>().Init();
		}
	}
}
