using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The details of a pet. Nothing beyond the layer base is called.
    /// </summary>
    public class PetInfoLayer : BareLayer
    {
    }
}
