using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The result of a costume spin. Nothing beyond the layer base is called.
    /// </summary>
    public class CostumeSpinResultLayer : BareLayer
    {
    }
}
