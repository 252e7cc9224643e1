using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The mystery spin. Nothing beyond the layer base is called.
    /// </summary>
    public class MysterySpinLayer : BareLayer
    {
    }
}
