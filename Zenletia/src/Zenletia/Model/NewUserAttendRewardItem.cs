namespace Zenletia.Model
{
    /// <summary>
    /// One day's new-user attendance reward (Result); no member is read.
    /// </summary>
    public class NewUserAttendRewardItem
    {
    }
}
