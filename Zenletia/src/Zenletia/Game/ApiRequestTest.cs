using UnityEngine;

namespace Zenletia.Game {
	/// <summary>
	/// Canned server answers for the game test mode (SharedData.isGameTestMode): the answer to an
	/// API path is the data file Resources/ApiTest/&lt;path&gt; (e.g. ApiTest/api/game/save.json).
	/// </summary>
	public static class ApiRequestTest {

		/// <summary>
		/// The canned answer to <paramref name="path"/> ("/api/game/save"); null when there is none.
		/// </summary>
		public static TextAsset GetApiTest(string path) {
			return Resources.Load<TextAsset>("ApiTest/" + path.TrimStart('/'));
		}
	}
}
