using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The costume login bonus. Nothing beyond the layer base is called.
    /// </summary>
    public class CostumeLoginBonusLayer : BareLayer
    {
    }
}
