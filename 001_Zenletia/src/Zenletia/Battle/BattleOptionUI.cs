using Zenletia.Support;

namespace Zenletia.Battle
{
	/// <summary>
	/// The battle ready popup (the prefab "BattleReadyLayer"). Nothing beyond the layer base is
	/// called yet.
	/// </summary>
	public class BattleOptionUI : LayerManager
	{
	}
}
