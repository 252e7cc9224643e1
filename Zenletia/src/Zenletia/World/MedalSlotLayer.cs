using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The medal slot. Nothing beyond the layer base is called.
    /// </summary>
    public class MedalSlotLayer : BareLayer
    {
    }
}
