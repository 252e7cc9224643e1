using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The treasure scroll. Nothing beyond the layer base is called.
    /// </summary>
    public class TreasureScrollLayer : BareLayer
    {
    }
}
