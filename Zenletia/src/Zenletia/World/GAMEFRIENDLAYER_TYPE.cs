namespace Zenletia.World
{
	/// <summary>
	/// 친구 관리 동작 구분
	/// </summary>
	public enum GAMEFRIENDLAYER_TYPE
	{
		/// <summary>
		/// Requests ask a friend for keys or hearts; sends give hearts or gifts.
		/// </summary>
		REQUEST_KEY = 0,    // 키 요청하기
		REQUEST_HEART = 1,  // 생명력 요청하기
		SEND_HEART = 2,     // 생명력 보내기
		SEND_GIFT = 3,      // 선물 보내기
	}
}
