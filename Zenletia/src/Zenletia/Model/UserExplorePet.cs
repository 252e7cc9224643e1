using System;

namespace Zenletia.Model
{
    /// <summary>
    /// One pet slot of an expedition grade.
    /// </summary>
    public class UserExplorePet
    {
        /// <summary>
        /// An ExploreSlotType name, as in ExploreMeta and ExploreTreasureProb.
        /// </summary>
        public string exploreSlotType { get; set; }

        /// <summary>
        /// exploreSlotType as the enum; throws when it is not one of the names.
        /// </summary>
        public ExploreSlotType exploreSlotEnumType
        {
            get { return (ExploreSlotType)Enum.Parse(typeof(ExploreSlotType), exploreSlotType); }
        }

        public int no { get; set; }

        /// <summary>
        /// A pet code, or below 0 for an empty slot.
        /// </summary>
        public int pet { get; set; }

        public bool purchased { get; set; }
    }
}
