using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The daily mission list. Nothing beyond the layer base is called.
    /// </summary>
    public class DailyMissionLayer : BareLayer
    {
    }
}
