/*
 * Attaches the LayerManager subclass that matches a layer name to a GameObject and returns it, so
 * popup panels can be created from a string. A target that already carries a LayerManager, or a
 * subclass of one, is reused, and no second component is added. The factory only adds the
 * component and never calls Initialize, so the new panel keeps its position and depth until
 * Initialize runs on it. Nothing is stored between calls, and each call depends only on its two
 * arguments and the target's current components.
 */
using UnityEngine;
using Zenletia.World;

namespace Zenletia.Support
{
    public class LayerManagerFactory
    {
        /// <summary>
        /// An existing LayerManager on the target is returned as is, and layerName is ignored in
        /// that case.
        /// </summary>
        public static LayerManager GenerateLayerManager(string layerName, GameObject targetObject)
        {
            // GetComponent<LayerManager> also finds any subclass, so an object that already holds,
            // say, a ShopLayer is returned unchanged even when layerName names a different layer.
            // The GameObject is not renamed on this path.
            if (null != targetObject.GetComponent<LayerManager>())
                return targetObject.GetComponent<LayerManager>();

            // Stays null for any name without an AddComponent branch, and the caller then gets no
            // layer.
            LayerManager ret = null;

            // Maps a layer name to the component type to attach, and the names must match exactly.
            // An unknown name returns null and adds nothing.
            switch (layerName)
            {
                   case "ShopLayer":
                    // Each added type is assigned to ret, so every type used in these branches
                    // must derive from LayerManager.
                    ret = targetObject.AddComponent<ShopLayer>();
                    break;
                case "DailyMissionLayer":
                    ret = targetObject.AddComponent<DailyMissionLayer>();
                    break;
                case "ChallengeWorldLayer":
                    ret = targetObject.AddComponent<ChallengeWorldLayer>();
                    break;
                case "StageArriveLayer":
                    ret = targetObject.AddComponent<StageArriveLayer>();
                    break;
                case "StarCollectionRewardLayer":
                    ret = targetObject.AddComponent<StarCollectionRewardLayer>();
                    break;
                // These names are recognised but attach nothing, so the result is null.
                case "PetHowToUpgradeLayer":
                    break;
                // Like PetHowToUpgradeLayer, this name and PetSelectorLayer below return null, and
                // the GameObject keeps its old name.
                case "PetShopLayer":
                    break;
                case "LineFriendLayer":
                    ret = targetObject.AddComponent<LineFriendLayer>();
                    break;
                case "StarRankingLayer":
                    ret = targetObject.AddComponent<StarRankingLayer>();
                    break;
                case "BattleRankingRewardLayer":
                    ret = targetObject.AddComponent<Zenletia.Battle.BattleRankingRewardLayer>();
                    break;
                case "PetSelectorLayer":
                    break;
                // The name here differs from the component type: "PetEquipForBattleLayer" adds
                // PetSlotsForEquip.
                case "PetEquipForBattleLayer":
                    ret = targetObject.AddComponent<PetSlotsForEquip>();
                    break;
                // "BattleReadyLayer" adds BattleOptionUI, and "BattleRankingRewardLayer" above
                // comes from the Zenletia.Battle namespace.
                case "BattleReadyLayer":
                    ret = targetObject.AddComponent<Zenletia.Battle.BattleOptionUI>();
                    break;
                case "LimitedShopLayer":
                    ret = targetObject.AddComponent<LimitedShopLayer>();
                    break;
                case "WorldMapProfileLayer":
                    ret = targetObject.AddComponent<WorldMapProfileLayer>();
                    break;
                case "TreasureMainLayer":
                    ret = targetObject.AddComponent<TreasureMainLayer>();
                    break;
                case "TreasureScrollLayer":
                    ret = targetObject.AddComponent<TreasureScrollLayer>();
                    break;
                case "TreasureInventoryLayer":
                    ret = targetObject.AddComponent<TreasureInventoryLayer>();
                    break;
                case "TreasureResultLayer":
                    ret = targetObject.AddComponent<TreasureResultLayer>();
                    break;
                case "PetInfoLayer":
                    ret = targetObject.AddComponent<PetInfoLayer>();
                    break;
                case "PostLayer":
                    ret = targetObject.AddComponent<PostLayer>();
                    break;
                case "PetSpinLayer":
                    ret = targetObject.AddComponent<PetSpinLayer>();
                    break;
                case "PetSpinResultLayer":
                    ret = targetObject.AddComponent<PetSpinResultLayer>();
                    break;
                case "SystemPostInfoLayer":
                    ret = targetObject.AddComponent<SystemPostInfoLayer>();
                    break;
                case "IngameChestBossBonusLayer":
                    ret = targetObject.AddComponent<IngameChestBossBonusLayer>();
                    break;
                case "CostumeShopLayer":
                    ret = targetObject.AddComponent<CostumeShopLayer>();
                    break;
                case "CostumeSelectorLayer":
                    ret = targetObject.AddComponent<CostumeSelectorLayer>();
                    break;
                case "CostumeInfoLayer":
                    ret = targetObject.AddComponent<CostumeInfoLayer>();
                    break;
                case "CostumeSpinLayer":
                    ret = targetObject.AddComponent<CostumeSpinLayer>();
                    break;
                case "CostumeSpinResultLayer":
                    ret = targetObject.AddComponent<CostumeSpinResultLayer>();
                    break;
                case "CostumeHowToUpgradeLayer":
                    ret = targetObject.AddComponent<CostumeHowToUpgradeLayer>();
                    break;
                case "CostumeLoginBonusLayer":
                    ret = targetObject.AddComponent<CostumeLoginBonusLayer>();
                    break;
                case "MedalSlotLayer":
                    ret = targetObject.AddComponent<MedalSlotLayer>();
                    break;
                case "GiftShopLayer":
                    ret = targetObject.AddComponent<GiftShopLayer>();
                    break;
                case "MysterySpinLayer":
                    ret = targetObject.AddComponent<MysterySpinLayer>();
                    break;
                case "MysterySpinResultLayer":
                    ret = targetObject.AddComponent<MysterySpinResultLayer>();
                    break;
                case "LuckyBagShopLayer":
					ret = targetObject.AddComponent<LuckyBagShopLayer>();
					break;
				case "LuckyBagResultLayer":
					ret = targetObject.AddComponent<LuckyBagResultLayer>();
					break;
				case "LuckyBagDetailLayer":
					ret = targetObject.AddComponent<LuckyBagDetailLayer>();
					break;
				case "ItemResultLayer":
					// This name also differs from its type: "ItemResultLayer" adds GetItemPopup,
					// yet the object is still renamed to "ItemResultLayer" below.
					ret = targetObject.AddComponent<GetItemPopup>();
					break;
				case "ZenleTiaBonusPackLayer":
					ret = targetObject.AddComponent<ZenleTiaBonusPackLayer>();
					break;

            }

            // Renames the GameObject to the layer name only when a component was added.
            if (null != ret)
                ret.gameObject.name = layerName;

            // A null result means nothing was added and the target is unchanged. A non-null result
            // is either the reused component or a newly added one whose GameObject now carries
            // layerName.
            return ret;
        }
    }
}
