using System.Collections.Generic;

namespace Zenletia.Model
{
    /// <summary>
    /// Settings of one expedition slot grade.
    /// </summary>
    public class ExploreMeta
    {
        /// <summary>
        /// An ExploreSlotType name.
        /// </summary>
        public string exploreSlotType { get; set; }

        public List<ExplorePetSlotPrice> explorePetSlotPrice { get; set; }
    }
}
