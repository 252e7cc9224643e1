using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The details of a costume. Nothing beyond the layer base is called.
    /// </summary>
    public class CostumeInfoLayer : BareLayer
    {
    }
}
