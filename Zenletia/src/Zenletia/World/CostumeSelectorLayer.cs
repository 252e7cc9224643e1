using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The costume choice. Nothing beyond the layer base is called.
    /// </summary>
    public class CostumeSelectorLayer : BareLayer
    {
    }
}
