using UnityEngine;

namespace Zenletia.Support {
	/// <summary>
	/// TLog's output to the engine's Debug log.
	/// </summary>
	internal class DebugLog : ILog {
		public void Log (LogType logType, string msg) {
			switch (logType) {
			case LogType.Log:
				Debug.Log (msg);
				break;
			case LogType.Warning:
				Debug.LogWarning (msg);
				break;
			default:
				Debug.LogError (msg);
				break;
			}
		}
	}
}
