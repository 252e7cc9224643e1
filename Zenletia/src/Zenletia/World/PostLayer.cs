using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The mailbox. Nothing beyond the layer base is called.
    /// </summary>
    public class PostLayer : BareLayer
    {
    }
}
