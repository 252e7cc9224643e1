using System.Collections.Generic;

namespace Zenletia.Support
{
	/// <summary>
	/// Development locks by name: layers that may not open, tutorials taken as seen, a tutorial
	/// stage to start from. Nothing is locked until a lock is set.
	/// </summary>
	public class DebugLock
	{
		private static DebugLock _instance;

		public static DebugLock instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new DebugLock();
				}
				return _instance;
			}
		}

		private HashSet<string> locks = new HashSet<string>();

		public bool IsLayerLock(string layerName)
		{
			return locks.Contains(layerName);
		}

		public bool IsTutorialAllLock(string name)
		{
			return locks.Contains(name);
		}

		public void SetTutorialTypeLock(string name)
		{
			locks.Add(name);
		}

		public bool IsSetTutorialStage(string name)
		{
			return locks.Contains(name);
		}

		public void SetTutorialStage(string name)
		{
			locks.Add(name);
		}
	}
}
