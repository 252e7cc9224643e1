using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The challenge stage list, whose rows are GridItemForChallengeWorld. Nothing beyond the layer
    /// base is called.
    /// </summary>
    public class ChallengeWorldLayer : BareLayer
    {
    }
}
