namespace Zenletia.World
{
	/// <summary>
	/// OPEN and CLEARED both show the gate open; only NOT_DRAW hides it.
	/// </summary>
	public enum STAGE_OPEN_TYPE
	{
		OPEN = 0,           // 오픈 (게이트 오픈)
		CLEARED = 1,        // 클리어 (게이트 오픈 처리)
		CLOSED = 2,         // 닫힘 (게이트 닫힘)
		NOT_DRAW = 3,       // 게이트가 표시되지 않음.
	}

	public enum GATE_MODE
	{
		OPEN = 0,
		LOCK_DISABLE = 1,
		LOCK_ENABLE = 2,
	}

	public enum PET_INFO_CALL_TYPE
	{
		PET_SHOP = 0,
		PET_SELECT = 1,
		LINE_FRIEND = 2,
	}
}
