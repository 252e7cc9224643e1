using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// How a costume is upgraded. Nothing beyond the layer base is called.
    /// </summary>
    public class CostumeHowToUpgradeLayer : BareLayer
    {
    }
}
