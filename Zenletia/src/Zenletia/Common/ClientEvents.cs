/*
 * Each public method logs one named boot step through TangentUnityController's LogEvent, with
 * "ClientEvent" first, the method's own name second and an empty string third.
 */
using Zenletia.Support;

namespace Zenletia.Common
{
	/// <summary>
	/// Boot milestones for the analytics log.
	/// </summary>
	public static class ClientEvents
	{
		public static void SplashPost() { Post("SplashPost"); }
		public static void LineLoginPost() { Post("LineLoginPost"); }
		public static void GameServerLoginPrev() { Post("GameServerLoginPrev"); }
		public static void GameServerLoginPost() { Post("GameServerLoginPost"); }
		public static void ResourceDownloadPrev() { Post("ResourceDownloadPrev"); }
		public static void ResourceDownloadPost() { Post("ResourceDownloadPost"); }

		private static void Post(string name)
		{
			TangentUnityController.Instance.LogEvent("ClientEvent", name, string.Empty);
		}
	}
}
