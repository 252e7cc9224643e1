namespace Zenletia.Model
{
    /// <summary>
    /// Treasure odds of one expedition slot grade.
    /// </summary>
    public class ExploreTreasureProb
    {
        /// <summary>
        /// An ExploreSlotType name.
        /// </summary>
        public string exploreSlotType { get; set; }
    }
}
