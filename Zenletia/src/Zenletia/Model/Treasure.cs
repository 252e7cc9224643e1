using System.Collections.Generic;

namespace Zenletia.Model
{
    /// <summary>
    /// A treasure of the treasure book (Result.treasureBook).
    /// </summary>
    public class Treasure
    {
        public string treasureId { get; set; }

        public int grade { get; set; }

        /// <summary>
        /// What the treasure gives, one entry a level.
        /// </summary>
        public List<TreasureEffect> effects { get; set; }
    }
}
