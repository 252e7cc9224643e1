using System.Collections;
using UnityEngine;
using Zenletia.Support;

namespace Zenletia.Game {
	/// <summary>
	/// A step of the result sequence (the prefab ResultFailLayer carries it, the chest reward,
	/// rank-up and friend layers derive from it): it shows at once, and its close hides it and
	/// moves ResultManager to the next step.
	/// </summary>
	public class ResultStepLayer : LayerManager {

		public override void Initialize(params object[] param) {
			base.Initialize(param);

			Hashtable args = new Hashtable();
			args.Add("direction", LayerManager.Direction.NONE);
			args.Add("duration", 0.0f);
			Show(null, args, false);
		}

		protected virtual void OnClickClose() {
			SceneManager.instance.HideLayer(() => {
				GameObject.Find("GameManager").GetComponent<ResultManager>().NextStep();
			});
		}
	}
}
