namespace Zenletia.Model
{
    /// <summary>
    /// A treasure the user has equipped.
    /// </summary>
    public class UserTreasure
    {
        public string treasureId { get; set; }

        public int level { get; set; }
    }
}
