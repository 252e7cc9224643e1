namespace Zenletia.Model
{
    /// <summary>
    /// A treasure of the treasure book (Result.treasureBook).
    /// </summary>
    public class Treasure
    {
        public int grade { get; set; }
    }
}
