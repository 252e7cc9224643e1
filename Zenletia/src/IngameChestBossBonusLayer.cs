using Zenletia.Game;

/// <summary>
/// The boss stage bonus after a clear (opened with the BossStageReward); it has no screen of its
/// own and is a plain step of the result sequence. The bonus itself shows in
/// IngameChestBossBonusRewardLayer and IngameChestBossBonusPieceLayer.
/// </summary>
public class IngameChestBossBonusLayer : ResultStepLayer
{
}
