using System.Collections;
using Zenletia.Support;

namespace Zenletia.Game {
	/// <summary>
	/// The layer over a paused play (GameManager.Pause). It shows at once and sets the back key's
	/// flag, so the next back key closes it and the play continues (SceneManager.Update).
	/// </summary>
	public class PauseLayer : LayerManager {

		public override void Initialize(params object[] param) {
			base.Initialize(param);
			SceneManager.instance.backButtonPressed = true;

			Hashtable args = new Hashtable();
			args.Add("direction", LayerManager.Direction.NONE);
			args.Add("duration", 0.0f);
			Show(null, args, false);
		}
	}
}
