/*
 * Builds a minimap texture of the current stage by reading the layered block grid from MapData,
 * mapping each cell's integer code to a block kind, and stamping that kind's image into a
 * transparent ARGB32 texture. GetMinimap sizes the texture from the grid, clears it, stamps an
 * obstacle image when MapData reports one, then walks depth, row and column so that higher layers
 * are written later than lower ones, each shifted by a per-layer offset. Block images are loaded
 * from Resources on first use and cached per kind for the lifetime of the creator. Apply runs
 * once, after all pixel writes.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Zenletia.Support;
using Zenletia.Model;

public class StageMinimapCreator {

	private const int blockWidth = 17;
	private const int blockHeight = 21;
	/// <summary>
	/// Pixel shift added in both x and y for each layer above the ground, which gives the stacked
	/// look; the texture grows by this amount per extra layer.
	/// </summary>
	private const int floorPadding = 3;

	/// <summary>
	/// Kind to resource name under BlockImages; NONE has no entry, so GetBlockTexture returns null
	/// for it.
	/// </summary>
	private Dictionary<MINIMAP_BLOCK_TYPE, string> blockFilename;
	/// <summary>
	/// Filled by GetBlockTexture; a load that finds nothing is cached as null as well, so it is not
	/// retried.
	/// </summary>
	private Dictionary<MINIMAP_BLOCK_TYPE, Texture2D> blockTextures;

	private enum MINIMAP_BLOCK_TYPE : int {
		NONE = 0,
		BASIC = 1,
		BLINK = 2,
		DISTURB = 3,
		KEY = 4,
		LOCK = 5,
		NUMBER = 6,
		QUESTION = 7,
		OBSTACLE = 8,
		BOMB = 9,
		DESTINY = 10,
		MOLE = 11,
		OBSTACLE_2 = 12,
		HAMMER = 13,
		SHUFFLE = 14,
	}

	public StageMinimapCreator() {
		// Mapping
		blockFilename = new Dictionary<MINIMAP_BLOCK_TYPE, string>() {
			{ MINIMAP_BLOCK_TYPE.BASIC,		"block_basic" },
			{ MINIMAP_BLOCK_TYPE.BLINK,		"block_blink" },
			{ MINIMAP_BLOCK_TYPE.DISTURB,	"block_disturb" },
			{ MINIMAP_BLOCK_TYPE.KEY,		"block_key" },
			{ MINIMAP_BLOCK_TYPE.LOCK,		"block_lock" },
			{ MINIMAP_BLOCK_TYPE.NUMBER,	"block_number" },
			{ MINIMAP_BLOCK_TYPE.QUESTION,	"block_question" },
			{ MINIMAP_BLOCK_TYPE.OBSTACLE,	"side_box" },
			{ MINIMAP_BLOCK_TYPE.OBSTACLE_2, "side_box_2" },
			{ MINIMAP_BLOCK_TYPE.BOMB,		"block_bomb" },
			{ MINIMAP_BLOCK_TYPE.DESTINY,	"block_machine_01" },
			{ MINIMAP_BLOCK_TYPE.MOLE,		"block_mole" },
			{ MINIMAP_BLOCK_TYPE.HAMMER,	"block_hammer" },
			{ MINIMAP_BLOCK_TYPE.SHUFFLE,	"block_shuffle" },
		};

		blockTextures = new Dictionary<MINIMAP_BLOCK_TYPE, Texture2D>();
	}

	public Texture2D GetMinimap(int stage) {
        if (MapData.instance == null)
            return null;
		int[,,] world_map = MapData.instance.GetMap();
		bool hasObstacle = MapData.instance.GetObstacle();

		// Example: with 7 columns and 3 layers the width is 17 * 7 + 3 * 2 = 125 pixels; the
		// height is built the same way from rows and 21-pixel blocks.
		int textureWidth = blockWidth * MapData.instance.NUM_COL + floorPadding * (MapData.instance.NUM_DEPTH - 1);
		int textureHeight = blockHeight * MapData.instance.NUM_ROW + floorPadding * (MapData.instance.NUM_DEPTH - 1);
		Texture2D mapTexture = new Texture2D(textureWidth, textureHeight, TextureFormat.ARGB32, false);
		ClearTexture(textureWidth, textureHeight, mapTexture);

		// 塔のオブジェクト配置
		if (hasObstacle == true)
		{
			if (MapData.instance.IsExpandMap()) {
				// The obstacle image is read from its bottom-left corner at this fixed size; after
				// CopyTexture's -2/-5 shift its corner lands at pixel (5, 5) of the map.
				CopyTexture(7, 10, 193, 263, GetBlockTexture(MINIMAP_BLOCK_TYPE.OBSTACLE_2), mapTexture);
			} else {
				CopyTexture(7, 10, 176, 240, GetBlockTexture(MINIMAP_BLOCK_TYPE.OBSTACLE), mapTexture);
			}
		}
		// 地面から配置
		for (int z = 0; z < MapData.instance.NUM_DEPTH; z++) {
			for (int x = 0; x < MapData.instance.NUM_ROW; x++) {
				// Row 0 is placed at the top of the image because texture y grows upward. The +5
				// is cancelled by the y - 5 in CopyTexture, so the last row starts at pixel 0.
				int posY = ((MapData.instance.NUM_ROW - x - 1) * blockHeight) + floorPadding * z + 5;
				for (int y = 0; y < MapData.instance.NUM_COL; y++) {
					int blockData = world_map[z,x,y];
					MINIMAP_BLOCK_TYPE blockType = GetBlockType(blockData);
					if (blockType == MINIMAP_BLOCK_TYPE.NONE) {
						continue;
					}
					// The +2 is cancelled by the x - 2 in CopyTexture, so column 0 of the ground
					// layer starts at pixel 0.
					int posX = (y * blockWidth) + floorPadding * z + 2;
					Texture2D blockTexture = GetBlockTexture(blockType);
					if (blockTexture != null) {
						CopyTexture(posX, posY, blockWidth, blockHeight, blockTexture, mapTexture);
					}
				}
			}
		}

		// Pushes all SetPixels and SetPixels32 changes to the texture in one step; without it the
		// drawn blocks would not appear when the texture is rendered.
		mapTexture.Apply();
		return mapTexture;
	}

	/// <summary>
	/// Returns the cached image if present, otherwise loads BlockImages/&lt;name&gt; and caches it,
	/// and returns null for kinds with no filename.
	/// </summary>
	private Texture2D GetBlockTexture(MINIMAP_BLOCK_TYPE type) {
		if (blockTextures.ContainsKey(type) == true) {
			return blockTextures[type];
		}

		if (blockFilename.ContainsKey(type) == true) {
			Texture2D texture = Resources.Load<Texture2D>(Path.Combine("BlockImages", blockFilename[type]));
			blockTextures.Add(type, texture);
			return texture;
		}

		return null;
	}

	/// <summary>
	/// Codes 1 through 999 all count as BASIC; other codes are matched exactly, and anything
	/// unlisted, including 0 and negatives, gives NONE, which GetMinimap skips. OBSTACLE and
	/// OBSTACLE_2 never come from here; only the obstacle step draws them.
	/// </summary>
	private MINIMAP_BLOCK_TYPE GetBlockType(int block) {
		if (0 < block && block <= 999) {
			return MINIMAP_BLOCK_TYPE.BASIC;
		}
		switch (block) {
		case 9001:
			return MINIMAP_BLOCK_TYPE.DISTURB;
		case 4901:
		case 4902:
		case 4903:
			return MINIMAP_BLOCK_TYPE.BOMB;
		case 5001:
		case 5002:
		case 5003:
			return MINIMAP_BLOCK_TYPE.KEY;
		case 5101:
		case 5102:
		case 5103:
			return MINIMAP_BLOCK_TYPE.LOCK;
		case 1001:
			return MINIMAP_BLOCK_TYPE.QUESTION;
		case 5301:
		case 5302:
		case 5303:
		case 5304:
		case 5305:
		case 5306:
		case 5307:
		case 5308:
		case 5309:
			return MINIMAP_BLOCK_TYPE.NUMBER;
		case 5401:
		case 5402:
			return MINIMAP_BLOCK_TYPE.DESTINY;
		case 5800:
			return MINIMAP_BLOCK_TYPE.MOLE;
		case 6000:
			return MINIMAP_BLOCK_TYPE.HAMMER;
		case 6100:
			return MINIMAP_BLOCK_TYPE.SHUFFLE;
		case 2001:
			return MINIMAP_BLOCK_TYPE.BLINK;
		}
		return MINIMAP_BLOCK_TYPE.NONE;
	}

	private void ClearTexture(int width, int height, Texture2D src) {
		int numPixels = width * height;
		// Every pixel is set to Color.clear so that cells with no block stay transparent.
		Color32[] resetColorArray = new Color32[numPixels];
		for (int i = 0; i < numPixels; i++) {
			resetColorArray[i] = Color.clear;
		}
		src.SetPixels32(resetColorArray);
	}

	/// <summary>
	/// Reads the source's bottom-left width-by-height region, so each image must be at least that
	/// size, and writes it with a fixed (-2, -5) offset that callers add back.
	/// </summary>
	private void CopyTexture(int x, int y, int width, int height, Texture2D src, Texture2D dst) {
		Color[] blockData = src.GetPixels(0, 0, width, height);
		dst.SetPixels(x - 2, y - 5, width, height, blockData);
	}
}
