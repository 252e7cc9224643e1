using System.Collections.Generic;
using UnityEngine;
using Zenletia.Model;
using Zenletia.Support;
using Zenletia.World;

/// <summary>
/// The side menu of the world and quest world maps (the child "Menu" of the UI Root). It registers
/// itself as SharedData.menu.
/// </summary>
public class Menu : MonoBehaviour
{
    /// <summary>
    /// The bonus pack button, shown while there is a bonus pack (SharedData.levelItemDisplay), and
    /// its badge for a new reward.
    /// </summary>
    public GameObject zenleTiaBonusPackButton;
    public GameObject zenleTiaBonusPackNew;

    /// <summary>
    /// The promotion badges of the coin and diamond shop buttons; each has a label for the rate.
    /// </summary>
    public GameObject coinPromotion;
    public GameObject diamondPromotion;

    /// <summary>
    /// The world picker list while it is open; null otherwise.
    /// </summary>
    public GameObject worldNavigateLayer;

    private void Awake()
    {
        SharedData.instance.menu = this;
    }

    /// <summary>
    /// Sets the menu to a world or quest world reply: the wallet, and the bonus pack of the reply.
    /// </summary>
    public void SetPosition(Result result)
    {
        SharedData.instance.levelItemDisplay = result.levelItemDisplay;
        SetZenleTiaBonusPack();
        CoinManager.instance.UpdateCoins();
    }

    /// <summary>
    /// Shows the promotion badge of each listed shop with its rate; the other badges hide.
    /// </summary>
    public void UpdatePromotionInfo(List<WorldPromotionInfo> promotionInfos)
    {
        coinPromotion.SetActive(false);
        diamondPromotion.SetActive(false);
        foreach (WorldPromotionInfo info in promotionInfos)
        {
            GameObject badge = info.productGroup == ProductGroup.COIN ? coinPromotion : diamondPromotion;
            badge.SetActive(true);
            badge.GetComponentInChildren<UILabel>().text = info.rate + "%";
        }
    }

    /// <summary>
    /// Opens the world picker list (the prefab "WorldNavigateLayer" of the "world" bundle), a row
    /// "WorldNavigateItem" a world; a second tap closes it.
    /// </summary>
    private void OnClickWorldNavigate()
    {
        if (worldNavigateLayer != null)
        {
            Destroy(worldNavigateLayer);
            worldNavigateLayer = null;
            return;
        }
        worldNavigateLayer = NGUITools.AddChild(gameObject, AssetBundleManager.instance.LoadFrom<GameObject>("world", "WorldNavigateLayer"));
        UIGrid grid = worldNavigateLayer.GetComponentInChildren<UIGrid>();
        GameObject row = AssetBundleManager.instance.LoadFrom<GameObject>("world", "WorldNavigateItem");
        List<WorldNavigateInfo> infos = WorldInitializer.instance.GetWorldNavigateInfos();
        for (int i = 0; i < infos.Count; i++)
        {
            WorldNavigateItem item = NGUITools.AddChild(grid.gameObject, row).GetComponent<WorldNavigateItem>();
            item.init(i);
            item.SetData(infos[i]);
            item.UpdateData();
        }
        grid.Reposition();
    }

    /// <summary>
    /// Opens the challenge stage list in place of the top layer.
    /// </summary>
    public void ShowChallengeWorld()
    {
        SceneManager.instance.ShowLayer("ChallengeWorldLayer", SceneManager.HidePrevLayerType.ONE);
    }

    /// <summary>
    /// Shows the bonus pack button while there is a bonus pack, with its badge while a reward is
    /// new.
    /// </summary>
    public void SetZenleTiaBonusPack()
    {
        LevelItemDisplay display = SharedData.instance.levelItemDisplay;
        zenleTiaBonusPackButton.SetActive(display != null);
        zenleTiaBonusPackNew.SetActive(display != null && display.newReward);
    }
}
