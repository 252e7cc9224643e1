namespace Zenletia.Model
{
    /// <summary>
    /// One costume of the costume catalogue (Result.costumeMeta); no member is read.
    /// </summary>
    public class Costume
    {
    }
}
