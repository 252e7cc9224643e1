namespace Zenletia.Model
{
    /// <summary>
    /// Contents of a lucky bag (Result.luckyBagMap); no member is read.
    /// </summary>
    public class LuckyBagReward
    {
    }
}
