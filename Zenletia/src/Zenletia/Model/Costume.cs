namespace Zenletia.Model
{
    /// <summary>
    /// One costume of the costume catalogue (Result.costumeMeta); no member is read yet.
    /// </summary>
    public class Costume
    {
    }
}
