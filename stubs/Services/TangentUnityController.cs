// Stand-in for the native device bridge (the app side of the Android/iOS build): no device is here,
// so the push switch and the analytics events only go to the Debug log.
using UnityEngine;

namespace Zenletia.Support
{
	public class TangentUnityController
	{
		private static TangentUnityController _instance;

		public static TangentUnityController Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new TangentUnityController();
				}
				return _instance;
			}
		}

		public void SetNotification(bool enable)
		{
			Debug.Log("SetNotification " + enable);
		}

		public void LogEvent(string id, string name, string text)
		{
			Debug.Log("LogEvent " + id + " " + name + " " + text);
		}
	}
}
