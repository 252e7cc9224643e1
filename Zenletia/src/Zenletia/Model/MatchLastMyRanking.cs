using System.Collections.Generic;

namespace Zenletia.Model
{
    /// <summary>
    /// The user's place in the last match ranking and the rewards it gave.
    /// </summary>
    public class MatchLastMyRanking
    {
        /// <summary>
        /// Shown zero-padded as the level icon "vs_lv_NN_s".
        /// </summary>
        public int matchGrade { get; set; }

        public int level { get; set; }

        /// <summary>
        /// 0 or below means unranked.
        /// </summary>
        public int ranking { get; set; }

        public List<Goods> goodsList { get; set; }

        public List<RewardPet> rewardPets { get; set; }
    }
}
