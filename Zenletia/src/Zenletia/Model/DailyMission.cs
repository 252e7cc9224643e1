namespace Zenletia.Model
{
    /// <summary>
    /// One daily mission (Result); no member is read yet.
    /// </summary>
    public class DailyMission
    {
    }
}
