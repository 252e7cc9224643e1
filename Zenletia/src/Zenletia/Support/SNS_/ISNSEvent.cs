namespace Zenletia.Support.SNS_
{
	/// <summary>
	/// SNS에서 Core를 호출할 때 사용하는 enent interface.
	/// </summary>
	public interface ISNSEvent
	{
		void CallGameExit();		// 게임 종료 콜
		void CallResponseReverseCallbackFromCore();	// Core에서 호출한 callback 후에 응답받은 경우 호출하는 callback

		/// <summary>
		/// In-app purchase outcomes reach the core here, with a success flag and result info.
		/// </summary>
		void CallInAppBillingResult( bool isSuccess, IAP.PurchaseResultInfo resultInfo );
	}
}
