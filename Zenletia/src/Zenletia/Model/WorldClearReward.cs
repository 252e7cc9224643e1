using System.Collections.Generic;

namespace Zenletia.Model
{
    /// <summary>
    /// A world's star-collection rewards: three grades, each with a star goal, goods and a state.
    /// </summary>
    public class WorldClearReward
    {
        public int gatheredStars { get; set; }

        public int gradeOneRequiredStars { get; set; }

        public int gradeTwoRequiredStars { get; set; }

        public int gradeThreeRequiredStars { get; set; }

        public List<Goods> gradeOneRewards { get; set; }

        public List<Goods> gradeTwoRewards { get; set; }

        public List<Goods> gradeThreeRewards { get; set; }

        public WorldClearRewardStatus gradeOneRewardStatus { get; set; }

        public WorldClearRewardStatus gradeTwoRewardStatus { get; set; }

        public WorldClearRewardStatus gradeThreeRewardStatus { get; set; }
    }
}
