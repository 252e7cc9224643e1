using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The pet slots for a battle (the prefab "PetEquipForBattleLayer"). Nothing beyond the layer
    /// base is called.
    /// </summary>
    public class PetSlotsForEquip : BareLayer
    {
    }
}
