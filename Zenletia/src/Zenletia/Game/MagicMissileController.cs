namespace Zenletia.Game {
	/// <summary>
	/// The magic missile item, which breaks blocks of the board. The board is not part of this
	/// port, so a shot has nothing to hit.
	/// </summary>
	public class MagicMissileController : SingletonGameobject<MagicMissileController> {

		/// <summary>
		/// Shoots the missile (developer console).
		/// </summary>
		public void Fire() {
		}
	}
}
