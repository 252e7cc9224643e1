using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The pet spin (opened with a product id and whether it came from the stage ready popup).
    /// Nothing beyond the layer base is called.
    /// </summary>
    public class PetSpinLayer : BareLayer
    {
    }
}
