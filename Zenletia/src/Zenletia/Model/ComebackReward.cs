namespace Zenletia.Model
{
    /// <summary>
    /// Returning-player rewards (Result); no member is read yet.
    /// </summary>
    public class ComebackReward
    {
    }
}
