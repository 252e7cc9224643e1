using System.Collections.Generic;

namespace Zenletia.Model
{
    /// <summary>
    /// The running quest world: its map, stages, rewards and remaining time.
    /// </summary>
    public class QuestWorld
    {
        public bool available { get; set; }

        public string questMapId { get; set; }

        /// <summary>
        /// A RewardType number; the code also compares it with plain ints.
        /// </summary>
        public int rewardType { get; set; }

        public int pet { get; set; }

        public RandomGoods randomGoods { get; set; }

        public List<StageSpecialGift> specialGifts { get; set; }

        public List<int> clearGrades { get; set; }

        public List<StageReward> stageArriveRewards { get; set; }

        /// <summary>
        /// Counted down by the client once a second.
        /// </summary>
        public int remainSeconds { get; set; }
    }
}
