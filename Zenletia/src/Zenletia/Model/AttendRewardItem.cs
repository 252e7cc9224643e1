namespace Zenletia.Model
{
    /// <summary>
    /// One day's login-attendance reward (Result); no member is read.
    /// </summary>
    public class AttendRewardItem
    {
    }
}
