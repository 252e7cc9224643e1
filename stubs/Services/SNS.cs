// Stand-in for the sign-in service (the SNS SDK of the app): no network. Login answers as the user of
// the setting ZENLETIA_SNS_USER (default "stand-in-user", also when the setting is empty); "none" has no
// account, so every login fails. The terms pages are only logged.
using System;
using UnityEngine;
using Zenletia.Support.SNS_;

namespace Zenletia.Support
{
	public class SNS : SingletonGameobject<SNS>
	{
		public class SnsEvent : ISNSEvent
		{
			public event Action onGameExit;
			public event Action onResponseReverseCallbackFromCore;

			public void CallGameExit()
			{
				if (onGameExit != null)
				{
					onGameExit();
				}
			}

			public void CallResponseReverseCallbackFromCore()
			{
				if (onResponseReverseCallbackFromCore != null)
				{
					onResponseReverseCallbackFromCore();
				}
			}

			public void CallInAppBillingResult(bool isSuccess, IAP.PurchaseResultInfo resultInfo)
			{
			}
		}

		public readonly SnsEvent snsEvent = new SnsEvent();

		public SnsState SnsState { get; private set; }

		private static string UserId
		{
			get
			{
				string user = Environment.GetEnvironmentVariable("ZENLETIA_SNS_USER");
				return string.IsNullOrEmpty(user) ? "stand-in-user" : user == "none" ? null : user;
			}
		}

		private void Awake()
		{
			_dontDestroyOnLoad();
		}

		/// <summary>
		/// Answers (has a saved login, country, language of the device).
		/// </summary>
		public void Initialize(Action<bool, string, string> onEnd)
		{
			string language = Application.systemLanguage == SystemLanguage.Japanese ? "ja" : Application.systemLanguage == SystemLanguage.Chinese ? "zh" : "en";
			string country = language == "ja" ? "JP" : language == "zh" ? "TW" : "US";
			onEnd(PlayerPrefs.HasKey("platform"), country, language);
		}

		public void Login(bool autoLogin, Action<bool> onResult)
		{
			SnsState = SnsState.Logining;
			string user = UserId;
			if (user == null)
			{
				SnsState = SnsState.None;
				onResult(false);
				return;
			}
			LocalInfo.instance.SetLoginInfo(false, "token-" + user, LocalInfo.instance.EncryptedInfo ?? user, "market://details?id=com.example.puzzle");
			LocalInfo.instance.SetPlatform("SNS", user);
			LocalInfo.instance.SavePlatformValue(user);
			SnsState = SnsState.Logined;
			onResult(true);
		}

		public void Logout()
		{
			SnsState = SnsState.None;
			LocalInfo.instance.ResetLoginInfo();
		}

		/// <summary>
		/// A guest signs in first; a signed-in user goes on at once.
		/// </summary>
		public void SwitchToLoginUserIfGuest(Action onLoggedIn)
		{
			if (!LocalInfo.instance.IsGuestUser)
			{
				onLoggedIn();
				return;
			}
			Login(false, success =>
			{
				if (success)
				{
					onLoggedIn();
				}
			});
		}

		public void ShowSNSJagumTerms()
		{
			Debug.Log("SNS> terms of payment");
		}

		public void ShowSNSTeukjungTerms()
		{
			Debug.Log("SNS> terms of commercial transactions");
		}
	}
}
