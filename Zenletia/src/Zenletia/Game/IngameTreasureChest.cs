using System;
using System.Collections;
using UnityEngine;
using Zenletia.Model;

namespace Zenletia.Game {
	/// <summary>
	/// The treasure chest of the result (prefab "TreasureChest"): it shows the chest of its box
	/// type (child "GOLD", "SILVER" or "BRONZE"), plays its unlock and open animations and reports
	/// the end of the unlock.
	/// </summary>
	public class IngameTreasureChest : MonoBehaviour {

		public float unlockDuration = 1f;

		Animator animator;

		void Awake() {
			animator = GetComponent<Animator>();
		}

		public void InitializeChest(TreasureBoxType type) {
			foreach (TreasureBoxType each in Enum.GetValues(typeof(TreasureBoxType))) {
				Transform chest = transform.Find(each.ToString());
				if (chest != null) {
					chest.gameObject.SetActive(each == type);
				}
			}
		}

		/// <summary>
		/// Plays "Unlock", then runs <paramref name="onDone"/> after unlockDuration seconds.
		/// </summary>
		public void UnlockChest(Action onDone) {
			animator.Play("Unlock");
			StartCoroutine(WaitUnlock(onDone));
		}

		IEnumerator WaitUnlock(Action onDone) {
			yield return new WaitForSeconds(unlockDuration);
			if (onDone != null) {
				onDone();
			}
		}

		public void OpenChest() {
			animator.Play("Open");
		}
	}
}
