namespace Zenletia.World
{
	/// <summary>
	/// 곰돌이 이동 스탭 정의
	/// </summary>
	public enum BEAR_MOVE_STATUS
	{
		/// <summary>
		/// The steps of one move follow numeric order from LEAVE to ARRIVE.
		/// </summary>
		NONE = 0,           // 아이들 상태 
		LEAVE = 1,          // 이동 발생 -> 출발지 떠나기 시점 (반드시 leaveDirection 을 설정해야 한다.) 
		START = 2,          // 이동 -> 출발지 시점 (NONE 이 될 수 있다.)
		MOVE = 3,           // 이동 -> 중간 시점 
		END = 4,            // 이동 -> 목적지 시점 (NONE 이 될 수 있다.)
		ARRIVE = 5,         // 이동 -> 도착한 시점
	}
}
