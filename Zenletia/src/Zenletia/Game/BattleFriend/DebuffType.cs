namespace Zenletia.Game.BattleFriend
{
	/// <summary>
	/// Debuff kinds, filled by name from JSON strings (JsonAliasMapper); no member is named.
	/// </summary>
	public enum DebuffType
	{
	}
}
