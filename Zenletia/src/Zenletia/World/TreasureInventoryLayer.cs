using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The owned treasures. Nothing beyond the layer base is called.
    /// </summary>
    public class TreasureInventoryLayer : BareLayer
    {
    }
}
