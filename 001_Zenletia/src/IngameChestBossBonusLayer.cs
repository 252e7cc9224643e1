using Zenletia.Support;

/// <summary>
/// The boss stage bonus after a clear (opened with the BossStageReward). Nothing beyond the layer
/// base is called yet; the bonus itself shows in IngameChestBossBonusRewardLayer and
/// IngameChestBossBonusPieceLayer.
/// </summary>
public class IngameChestBossBonusLayer : LayerManager
{
}
