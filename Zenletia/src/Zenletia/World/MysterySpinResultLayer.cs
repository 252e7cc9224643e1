using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The result of a mystery spin. Nothing beyond the layer base is called.
    /// </summary>
    public class MysterySpinResultLayer : BareLayer
    {
    }
}
