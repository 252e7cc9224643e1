using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The costume spin. Nothing beyond the layer base is called.
    /// </summary>
    public class CostumeSpinLayer : BareLayer
    {
    }
}
