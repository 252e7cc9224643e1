/// <summary>
/// The boss of the stage MapData holds (MapData.bossStageInfo).
/// </summary>
public class BossStageInfo
{
	/// <summary>
	/// The boss kind, as SharedData.bossStages gives it for the stage.
	/// </summary>
	public string bossType;
}
