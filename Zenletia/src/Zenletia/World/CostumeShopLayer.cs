using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The costume shop. Nothing beyond the layer base is called.
    /// </summary>
    public class CostumeShopLayer : BareLayer
    {
    }
}
