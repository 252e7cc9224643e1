/*
 * Plays a one-time overlay animation showing which start-of-game items (easy, plus three seconds,
 * auto hint) were equipped, then runs a caller's action. Prepare creates the controller under the
 * BoardController once, and only when at least one item flag is set. Play routes the action
 * through the animation, or runs it at once when no items are equipped. PerformAnimation waits for
 * the "complete" animation event, runs the action, and then schedules Dispose, which destroys the
 * effect and this controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenletia.Game;
using Zenletia.Support;
using UnityEngine;

public class EasyModeEffectController : SingletonGameobject<EasyModeEffectController> {
	GameObject prefabParent;
	GameObject effectObject;
	AnimationEventReceiver eventReceiver;

	public static void Prepare(GameManager gameManager, TimeManager timeManager, GameLogic gameLogic, GameObject layer) {
		if (SharedData.instance.gameStart_EasyItemEquipped || SharedData.instance.gameStart_Plus3SecItemEquipped || SharedData.instance.gameStart_AutoHintItemEquipped) {
			if (!SingletonGameobject<BoardController>.instance.HasChildController<EasyModeEffectController>()) {
				SingletonGameobject<BoardController>.instance.CreateChildController<EasyModeEffectController>();
				SingletonGameobject<EasyModeEffectController>.instance.Initialize(gameManager, timeManager, gameLogic, layer);
			}
		}
	}
	public static void Play(Action action) {
		// The same three-flag test as Prepare decides whether an instance is expected to exist.
		if (SharedData.instance.gameStart_EasyItemEquipped || SharedData.instance.gameStart_Plus3SecItemEquipped || SharedData.instance.gameStart_AutoHintItemEquipped) {
			SingletonGameobject<EasyModeEffectController>.instance.PlayAnimation(action);
		} else {
			if (action != null) {
				action();
			}
		}
	}

	public void PlayAnimation(Action action) {
		if (effectObject) {
			StartCoroutine(this.PerformAnimation(action));
		} else {
			if (action != null) {
				action();
			}
		}
	}
	
	/// <summary>
	/// Set false only by the "complete" animation event, and this releases the coroutine's wait.
	/// </summary>
	bool waiting = true;
	IEnumerator PerformAnimation(Action action) {
		waiting = true;
		effectObject.SetActive(true);

		SoundManager.instance.PlaySound("se_item_easymode_use", false);
		
		// Polls once per frame; the action runs only after the "complete" event arrives.
		while (waiting) {
			yield return null;
		}

		if (action != null) {
			action();
		}

		// Dispose runs one second after the action, giving the animation time to finish before
		// teardown.
		Invoke("Dispose", 1.0f);
	}
	
	public void Initialize(GameManager gameManager, TimeManager timeManager, GameLogic gameLogic, GameObject layer) {
		prefabParent = layer;

		this.CreateGameObject();
	}
	
	void CreateGameObject() {
		effectObject = NGUITools.AddChild(this.prefabParent, AssetBundleManager.instance.LoadFrom<GameObject>("ingameblock", "EasyModeEffect", true));
		// Kept hidden until PerformAnimation shows it.
		effectObject.SetActive(false);

		{
			int count = 0;
			var root = effectObject.transform.Find("animationRoot/balloon/Item/Icon").gameObject;
			if (SharedData.instance.gameStart_EasyItemEquipped) {
				root.transform.Find("1").gameObject.SetActive(true);
				count ++;
			}
			if (SharedData.instance.gameStart_Plus3SecItemEquipped) {
				root.transform.Find("2").gameObject.SetActive(true);
				count ++;
			}
			if (SharedData.instance.gameStart_AutoHintItemEquipped) {
				root.transform.Find("3").gameObject.SetActive(true);
				count ++;
			}
			
			// Widens the balloon by 90 per extra icon: one item gives 250, two give 340, three
			// give 430.
			effectObject.transform.Find("animationRoot/balloon/Item/Background").GetComponent<UISprite>().width = 250 + (count - 1) * 90;
		}
		
		{
			// includeInactive is needed because effectObject was just deactivated.
			var receivers = effectObject.GetComponentsInChildren<AnimationEventReceiver>(true);
			if (receivers != null && receivers.Length > 0) {
				eventReceiver = receivers[0];
			} else {
				throw new UnityException("no event receiver");
			}
			
			eventReceiver.OnAnimationTrigger += this._onAnimationEvent;
		}
	}
	
	void _onAnimationEvent(AnimationEvent e) {
		switch (e.stringParameter) {
		// "se1" is accepted but triggers nothing.
		case "se1":
			break;

		case "complete":
			waiting = false;
			break;
		}
	}

	void Dispose() {
		if (eventReceiver) {
			eventReceiver.OnAnimationTrigger -= this._onAnimationEvent;
		}
		if (effectObject) {
			Destroy(effectObject);
		}
		
		// Removes the registration that Prepare's HasChildController check looks for, so a later
		// Prepare can create a new instance.
		SingletonGameobject<BoardController>.instance.RemoveChildController<EasyModeEffectController>();

		Destroy(this.gameObject);
	}
}
