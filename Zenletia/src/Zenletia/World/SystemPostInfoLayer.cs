using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The details of a system mail. Nothing beyond the layer base is called.
    /// </summary>
    public class SystemPostInfoLayer : BareLayer
    {
    }
}
