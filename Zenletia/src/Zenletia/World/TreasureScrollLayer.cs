using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The treasure scroll. Nothing beyond the layer base is called yet.
    /// </summary>
    public class TreasureScrollLayer : BareLayer
    {
    }
}
