// Stand-in for Game Center (iOS sign-in and leaderboards): this device has none, so it is never
// initialized, a login fails, and scores and achievements are only logged.
using System;
using UnityEngine;

namespace Zenletia.Support
{
	public class GameCenterManager
	{
		public static GameCenterManager instance { get; private set; }

		public static void Create()
		{
			if (instance == null)
			{
				instance = new GameCenterManager();
			}
		}

		public bool IsInit()
		{
			return false;
		}

		public bool IsLogin()
		{
			return false;
		}

		public void Login(Action<bool> onResult)
		{
			onResult(false);
		}

		public void CheckScore(int score)
		{
			Debug.Log("GameCenter> score " + score);
		}

		public void CheckAchievement(int value)
		{
			Debug.Log("GameCenter> achievement " + value);
		}
	}
}
