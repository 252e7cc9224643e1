using Zenletia.Model;

namespace Zenletia.Support
{
    /// <summary>
    /// One stage of the challenge world list (GridItemForChallengeWorld, SharedData).
    /// </summary>
    public class MItemForChallengeWorld
    {
        public int stage_num { get; set; }

        /// <summary>
        /// Stars earned, 0 to 3.
        /// </summary>
        public int gained_grade { get; set; }

        public Goods reward { get; set; }
    }
}
