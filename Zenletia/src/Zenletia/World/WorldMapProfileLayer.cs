using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// A friend's profile on the world map (opened with the friend's mid). Nothing beyond the layer
    /// base is called.
    /// </summary>
    public class WorldMapProfileLayer : BareLayer
    {
    }
}
