using Zenletia.Model;

/// <summary>
/// The board of the stage about to be played (or being played), kept across scenes: loaded from the
/// server's PlayMap when the stage popup opens. A stage is a boss stage when SharedData.bossStages
/// lists it (keyed by SharedData.stage).
/// </summary>
public class MapData
{
	private static MapData _instance;

	public static MapData instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new MapData();
			}
			return _instance;
		}
	}

	public bool isBossStage;

	/// <summary>
	/// Null when the stage is no boss stage.
	/// </summary>
	public BossStageInfo bossStageInfo;

	public int NUM_COL { get; private set; }
	public int NUM_ROW { get; private set; }
	public int NUM_DEPTH { get; private set; }

	private PlayMap playMap = new PlayMap();
	private int[,,] map = new int[0, 0, 0];

	/// <summary>
	/// Takes the stage's board; its size comes from the block codes (layers, rows of the first
	/// layer, cells of the first row).
	/// </summary>
	public void LoadMapData(PlayMap playMap)
	{
		this.playMap = playMap;

		int[][][] cells = playMap.map ?? new int[0][][];
		NUM_DEPTH = cells.Length;
		NUM_ROW = NUM_DEPTH > 0 ? cells[0].Length : 0;
		NUM_COL = NUM_ROW > 0 ? cells[0][0].Length : 0;
		map = new int[NUM_DEPTH, NUM_ROW, NUM_COL];
		for (int z = 0; z < NUM_DEPTH; z++)
		{
			for (int x = 0; x < NUM_ROW; x++)
			{
				for (int y = 0; y < NUM_COL; y++)
				{
					map[z, x, y] = cells[z][x][y];
				}
			}
		}

		string bossType = null;
		isBossStage = SharedData.instance.bossStages != null && SharedData.instance.bossStages.TryGetValue(SharedData.instance.stage.ToString(), out bossType);
		bossStageInfo = isBossStage ? new BossStageInfo { bossType = bossType } : null;
	}

	/// <summary>
	/// The block codes, indexed [depth, row, column].
	/// </summary>
	public int[,,] GetMap()
	{
		return map;
	}

	/// <summary>
	/// The time limit in seconds.
	/// </summary>
	public int GetTime()
	{
		return playMap.time;
	}

	public string GetCondition()
	{
		return playMap.condition;
	}

	public bool IsExpandMap()
	{
		return playMap.expandMap;
	}

	public bool GetIsBeginner()
	{
		return playMap.beginner;
	}

	public bool GetObstacle()
	{
		return playMap.obstacle;
	}
}
