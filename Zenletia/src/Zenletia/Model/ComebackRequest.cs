namespace Zenletia.Model
{
    /// <summary>
    /// Returning-player request data (Result); no member is read.
    /// </summary>
    public class ComebackRequest
    {
    }
}
