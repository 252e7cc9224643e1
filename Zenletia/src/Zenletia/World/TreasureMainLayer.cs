using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The treasure book. Nothing beyond the layer base is called.
    /// </summary>
    public class TreasureMainLayer : BareLayer
    {
    }
}
