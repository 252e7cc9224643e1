using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The contents of a lucky bag. Nothing beyond the layer base is called.
    /// </summary>
    public class LuckyBagDetailLayer : BareLayer
    {
    }
}
