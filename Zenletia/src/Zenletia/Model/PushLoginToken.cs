namespace Zenletia.Model
{
    /// <summary>
    /// Push-login token (Result); no member is read yet.
    /// </summary>
    public class PushLoginToken
    {
    }
}
