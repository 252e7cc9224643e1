using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The medal slot. Nothing beyond the layer base is called yet.
    /// </summary>
    public class MedalSlotLayer : BareLayer
    {
    }
}
