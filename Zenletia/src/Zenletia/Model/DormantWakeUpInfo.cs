namespace Zenletia.Model
{
    /// <summary>
    /// Wake-up state of a dormant friend (GameFriend, Result); no member is read.
    /// </summary>
    public class DormantWakeUpInfo
    {
    }
}
