using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The mailbox. Nothing beyond the layer base is called yet.
    /// </summary>
    public class PostLayer : BareLayer
    {
    }
}
