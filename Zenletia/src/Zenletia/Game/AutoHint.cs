namespace Zenletia.Game {
	/// <summary>
	/// The hint shown on the board. A hint paid for stays shown (pay-hint mode) until the board
	/// changes under it, e.g. when a firecracker is shot. This class keeps the mode only.
	/// </summary>
	public class AutoHint : SingletonGameobject<AutoHint> {

		bool payHintMode;

		public void ReleasePayHintMode() {
			payHintMode = false;
		}
	}
}
