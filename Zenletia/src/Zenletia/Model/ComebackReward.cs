namespace Zenletia.Model
{
    /// <summary>
    /// Returning-player rewards (Result); no member is read.
    /// </summary>
    public class ComebackReward
    {
    }
}
