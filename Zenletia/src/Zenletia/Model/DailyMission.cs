namespace Zenletia.Model
{
    /// <summary>
    /// One daily mission (Result); no member is read.
    /// </summary>
    public class DailyMission
    {
    }
}
