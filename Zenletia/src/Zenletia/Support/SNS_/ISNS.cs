using UnityEngine;
using System;

namespace Zenletia.Support.SNS_
{
	public interface ISNS
	{
		SnsState SnsState { get; }
		UserInfo UserInfo { get; }
		/// <summary>
		/// Initialize takes the sink for SNS-to-core calls and reports completion through onEnd
		/// with a bool and two strings.
		/// </summary>
		void Initialize( ISNSEvent snsEvent, GameObject snsObj, Action<bool, string, string> onEnd );
		void Login( bool autoLogin, Action<bool> onResult );
		void Logout( Action<bool> onResult );
		void Unregister( Action<bool> onResult );
		void LeadToLogin();			// Login 화면으로 유도.
		void ShowSNSHelp();			// SNS 측 도움말 화면 표출.
		void ShowSNSNotice();		// SNS 측 공지 화면 표출.
		void ShowSNSJagumTerms();	// SNS 측 자금결제 이용약관 화면 표출.
		void ShowSNSTeukjungTerms();
		void VerifyLine();			// Verify Line
	}
}
