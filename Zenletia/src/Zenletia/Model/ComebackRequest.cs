namespace Zenletia.Model
{
    /// <summary>
    /// Returning-player request data (Result); no member is read yet.
    /// </summary>
    public class ComebackRequest
    {
    }
}
