namespace Zenletia.Model
{
    /// <summary>
    /// Outcome of one purchase (Result, CoinManager.BuyProduct's callback); no member is read.
    /// </summary>
    public class PurchaseResult
    {
    }
}
