using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The coin and diamond shop (opened with a Model.ProductGroup). Nothing beyond the layer base
    /// is called.
    /// </summary>
    public class ShopLayer : BareLayer
    {
    }
}
