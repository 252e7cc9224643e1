using Zenletia.Game;

/// <summary>
/// The boss stage bonus after a clear (opened with the BossStageReward); its own screen is not
/// part of this port, so it is a plain step of the result sequence. The bonus itself shows in
/// IngameChestBossBonusRewardLayer and IngameChestBossBonusPieceLayer.
/// </summary>
public class IngameChestBossBonusLayer : ResultStepLayer
{
}
