namespace Zenletia.Game {
	/// <summary>
	/// The magic missile item, which breaks blocks of the board. Here a shot has nothing to hit.
	/// </summary>
	public class MagicMissileController : SingletonGameobject<MagicMissileController> {

		/// <summary>
		/// Shoots the missile (developer console).
		/// </summary>
		public void Fire() {
		}
	}
}
