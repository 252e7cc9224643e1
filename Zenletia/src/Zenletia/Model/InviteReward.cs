/*
 * Invite reward with main and secondary reward types and amounts, a pet value and the invite
 * count.
 */
namespace Zenletia.Model
{
    public class InviteReward
    {
        public RewardType rewardType { get; set; }

        public int pet { get; set; }

        public int amount { get; set; }

        public RewardType subRewardType { get; set; }

        public int subAmount { get; set; }

        public int inviteCount { get; set; }
    }
}
