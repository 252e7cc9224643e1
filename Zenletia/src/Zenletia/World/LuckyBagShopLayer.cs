using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The lucky bag shop. Nothing beyond the layer base is called.
    /// </summary>
    public class LuckyBagShopLayer : BareLayer
    {
    }
}
