namespace Zenletia.World.PetShop
{
	/// <summary>
	/// 펫의 리스트 정렬 타입
	/// </summary>
	public enum PetSortType
	{
		/// <summary>
		/// None is zero, so an unset sort type defaults to None.
		/// </summary>
		None = 0,
		Order = 1,
		GradeByDesc = 2,
		LevelByDesc = 3,
	}
}
