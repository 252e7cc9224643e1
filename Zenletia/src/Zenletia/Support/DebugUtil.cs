using UnityEngine;

namespace Zenletia.Support
{
	/// <summary>
	/// Switch for Logger.Debug output: on in a development build, for whichever user logs in.
	/// </summary>
	public static class DebugUtil
	{
		public static bool enable = false;

		public static void init(string mid)
		{
			enable = Debug.isDebugBuild;
		}
	}
}
