using System.Collections.Generic;

namespace Zenletia.Model
{
    /// <summary>
    /// The signed-in user as the server sends it (LocalInfo.User, Result.user). The wallet values
    /// are also changed on the client with += and -=.
    /// </summary>
    public class User
    {
        public string mid { get; set; }

        public string displayName { get; set; }

        public string pictureUrl { get; set; }

        public string statusMessage { get; set; }

        public int totalCoin { get; set; }

        public int totalDiamond { get; set; }

        public int totalHeart { get; set; }

        public int reservedCoin { get; set; }

        public int reservedDiamond { get; set; }

        public int reservedHeart { get; set; }

        public int normalPetSpinCoupon { get; set; }

        public int premiumPetSpinCoupon { get; set; }

        public int worldOpenCoupon { get; set; }

        /// <summary>
        /// Owned count per goods type, keyed by the GoodsType number as text (JSON object keys are
        /// strings), e.g. { "14": 3 }.
        /// </summary>
        public Dictionary<string, int> ownItems { get; set; }

        public int activeWorld { get; set; }

        public int activeStage { get; set; }

        public int maxClearedStage { get; set; }

        public bool lastStageInWorld { get; set; }

        public bool heartExtended { get; set; }

        public bool recievePushMsg { get; set; }

        public bool exploreSilverSlotPurchased { get; set; }

        public bool exploreGoldSlotPurchased { get; set; }

        public bool secondPetSlotPurchased { get; set; }

        public bool thirdPetSlotPurchased { get; set; }

        public bool secondTreasureSlotPurchased { get; set; }

        public bool thirdTreasureSlotPurchased { get; set; }

        public bool gameFreezerPurchased { get; set; }

        public List<UserPet> ownPets { get; set; }

        /// <summary>
        /// Slot 0 is the world slot, 1 to 3 the battle slots; PetInspector reads all four.
        /// </summary>
        public UserPet[] activePets { get; set; }

        public UserTreasure[] activeTreasures { get; set; }

        /// <summary>
        /// 0 when the type is not listed.
        /// </summary>
        public int GetOwnItemCount(int goodsType)
        {
            int count;
            if (ownItems != null && ownItems.TryGetValue(goodsType.ToString(), out count))
            {
                return count;
            }
            return 0;
        }
    }
}
