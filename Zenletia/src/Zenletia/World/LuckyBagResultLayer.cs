using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The result of a lucky bag. Nothing beyond the layer base is called.
    /// </summary>
    public class LuckyBagResultLayer : BareLayer
    {
    }
}
