using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The friend invite list. Nothing beyond the layer base is called.
    /// </summary>
    public class LineFriendLayer : BareLayer
    {
    }
}
