using UnityEngine;

namespace Zenletia.Game {
	/// <summary>
	/// One firecracker shot from the pool of FirecrackerController: it shows at the start point
	/// and flies to its target block in flightTime seconds, then it is gone.
	/// </summary>
	public class Firecracker : MonoBehaviour {

		public float flightTime = 0.5f;

		Vector3 startPosition;
		Block target;
		bool isLast;
		float elapsed;
		bool flying;

		/// <summary>
		/// Starts the flight from <paramref name="start"/> (local to the pool's parent);
		/// <paramref name="isLast"/> marks the shot that emptied the queue.
		/// </summary>
		public void Fire(Vector3 start, Block target, bool isLast) {
			this.startPosition = start;
			this.target = target;
			this.isLast = isLast;
			elapsed = 0f;
			flying = true;
			transform.localPosition = start;
			gameObject.SetActive(true);
		}

		void Update() {
			if (!flying) {
				return;
			}
			// A block removed from the board meanwhile ends the flight.
			if (target == null) {
				Destroy(gameObject);
				return;
			}
			elapsed += Time.deltaTime;
			Vector3 end = transform.parent != null ? transform.parent.InverseTransformPoint(target.transform.position) : target.transform.position;
			transform.localPosition = Vector3.Lerp(startPosition, end, elapsed / flightTime);
			if (elapsed >= flightTime) {
				flying = false;
				Destroy(gameObject);
			}
		}
	}
}
