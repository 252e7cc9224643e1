using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The limited-time shop. Nothing beyond the layer base is called.
    /// </summary>
    public class LimitedShopLayer : BareLayer
    {
    }
}
