using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The result of a treasure action. Nothing beyond the layer base is called.
    /// </summary>
    public class TreasureResultLayer : BareLayer
    {
    }
}
