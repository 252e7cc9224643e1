namespace Zenletia.Model
{
    /// <summary>
    /// Push-login token (Result); no member is read.
    /// </summary>
    public class PushLoginToken
    {
    }
}
