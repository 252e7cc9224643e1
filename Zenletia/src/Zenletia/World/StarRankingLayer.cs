using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The star ranking. Nothing beyond the layer base is called.
    /// </summary>
    public class StarRankingLayer : BareLayer
    {
    }
}
