using UnityEngine;
using Zenletia.Model;
using Zenletia.Support;

namespace Zenletia.Game {
	/// <summary>
	/// The friend who played along: the result's companion, by name and photo. ResultManager
	/// shows it while the result has a companion, so its close clears that before the next step.
	/// </summary>
	public class ResultFriendLayer : ResultStepLayer {

		public UILabel displayName;
		public UITexture photo;

		public override void Initialize(params object[] param) {
			base.Initialize(param);

			GameFriend companion = GameObject.Find("GameManager").GetComponent<ResultManager>().result.companion;
			ZenleTiaUtils.DisplayName(displayName, companion.displayName);
			ProfilePhotoManager.instance.LoadPhoto(companion.pictureUrl, photo);
		}

		protected override void OnClickClose() {
			GameObject.Find("GameManager").GetComponent<ResultManager>().result.companion = null;
			base.OnClickClose();
		}
	}
}
