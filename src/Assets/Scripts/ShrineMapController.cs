/*
 * Builds the shrine battle map from stage data and answers tile lookups. loadMapByStageId clears
 * old tiles and writes the grid size and centring offsets into ShrineBattle statics. It then
 * spawns one tile for each valid cell, tweens the tile into place and fills in its grid data.
 * getShrineMapTileByGrid bounds-checks against those same statics, so a map must be loaded first.
 */
using UnityEngine;
using DG.Tweening;

public class ShrineMapController : MonoBehaviour
{

	public GameObject PrefabMapTile; 
	public GameObject mapHolder;

	public ShrineMapTile[,] __gridShrineMapTiles;

	public Vector3[,] gridPositionArray;

	public const float X_MAP_OFFSET = 0.89f;
	/// <summary>
	/// X_OFFSET and Y_OFFSET are the per-cell steps in the placement formula; X_MAP_OFFSET and
	/// Y_MAP_OFFSET shift the whole grid.
	/// </summary>
	public const float Y_MAP_OFFSET = 2.76f;
	public const float X_OFFSET = 0.79f;
	public const float Y_OFFSET = 0.46f;

	public void loadMapByStageId(int stageId, bool quick = false)
	{
		clearMapHolder ();

		ShrineBattle.mapTotalX = ConstData.Instance.shrineStageData[stageId].nFieldLineCount;
		ShrineBattle.mapTotalY = 0;
		int[] fieldTypes = ConstData.Instance.shrineMapLineData[ConstData.Instance.shrineStageData[stageId].getFieldLine(1)].getFieldTypes();
		for(int i =0; i < fieldTypes.Length; i++)
		{
			// check if valid
			if(fieldTypes[i] > 0)
				ShrineBattle.mapTotalY++;
		}
			
		// Centres smaller maps against an 8 by 6 layout; e.g. 6 lines and 4 columns give X = -0.79
		// + 0.79 = 0 and Y = -0.46 - 0.46 = -0.92.
		ShrineBattle.MAP_OFFSET_X = -(8 - ShrineBattle.mapTotalX) / 2.0f * X_OFFSET + (6 - ShrineBattle.mapTotalY) / 2.0f * X_OFFSET;
		ShrineBattle.MAP_OFFSET_Y = -(8 - ShrineBattle.mapTotalX) / 2.0f * Y_OFFSET - (6 - ShrineBattle.mapTotalY) / 2.0f * Y_OFFSET;

		__gridShrineMapTiles = new ShrineMapTile[ShrineBattle.mapTotalX,ShrineBattle.mapTotalY];
		gridPositionArray = new Vector3[ShrineBattle.mapTotalX,ShrineBattle.mapTotalY];

		ConstStageArrangementData stageMapItemData = ConstStageMapItemDataArrayExtension.GetStageMapItemFromStageID(ConstData.Instance.stageArrangementData, stageId);

		for(int x = 0; x < ShrineBattle.mapTotalX; x++)
		{
			int fieldTypeSet = ConstData.Instance.shrineStageData[stageId].getFieldLine(((byte)(x + 1)));
			fieldTypes = ConstData.Instance.shrineMapLineData[fieldTypeSet].getFieldTypes();
			int[] mapBattleFieldLine = ConstData.Instance.shrineMapLineData[fieldTypeSet].getBattleFieldTypes();
			for(int y = 0; y < ShrineBattle.mapTotalY; y++){
				if(fieldTypes[y] > 0)
				{
					// Each x step moves left and down and each y step moves right and down; e.g.
					// x=1, y=0 with zero map offsets gives (0.89-0.79, 2.76-0.46) = (0.10, 2.30).
					Vector3 pos = new Vector3( -(x * X_OFFSET) + y * X_OFFSET + X_MAP_OFFSET + ShrineBattle.MAP_OFFSET_X, -(x * Y_OFFSET) - y * Y_OFFSET + Y_MAP_OFFSET + ShrineBattle.MAP_OFFSET_Y, 0);
					// Spawned 20 units below its target so the DOLocalMove tween rises into place;
					// non-quick loads delay each tile by 0.1s for each step of x+y.
					GameObject mapTileObj = (GameObject)Instantiate(PrefabMapTile, pos + Vector3.down * 20.0f, Quaternion.identity); 
					ShrineMapTile mapTile = mapTileObj.GetComponent<ShrineMapTile>();
					// For field ids 7, 9 and 14, the ground uses the map chip before the id and
					// the id's own chip goes on the item layer.
					if (ConstData.Instance.shrineFieldData[fieldTypes[y]].id == 7
						|| ConstData.Instance.shrineFieldData[fieldTypes[y]].id == 9
						|| ConstData.Instance.shrineFieldData[fieldTypes[y]].id == 14)
					{
						mapTile.TileImage.sprite = SpriteCorrecter.GetSpriteMapChip(ConstData.Instance.shrineFieldData[fieldTypes[y]].id - 1);
						mapTile.MapItem.sprite = SpriteCorrecter.GetSpriteMapChip(ConstData.Instance.shrineFieldData[fieldTypes[y]].id);
					}
					else
					{
						mapTile.TileImage.sprite = SpriteCorrecter.GetSpriteMapChip(ConstData.Instance.shrineFieldData[fieldTypes[y]].id);
					}
					// Order rises by 3 for each step in x or y from -91 at (0,0), so later cells
					// draw over earlier ones; the item renderer is set one above its tile.
					mapTile.GetComponent<SetSortingLayer>().OrderInLayer = -91 + (x * 3 + y * 3);
					mapTileObj.transform.SetParent(mapHolder.transform, false);
					if (quick)
						mapTileObj.transform.DOLocalMove(pos, 0.1f).SetEase(Ease.OutCirc);
					else
						mapTileObj.transform.DOLocalMove(pos, 1.0f).SetEase(Ease.OutCirc).SetDelay((x + y) * 0.1f);
					// input informations for this tile.
					mapTile.localPosition = pos;
					mapTile.gridX = x;
					mapTile.gridY = y;
					// Ids use a row width of 6: x=2, y=3 gives 2*6+3+1 = 16. This id is the
					// position key for stage map items.
					mapTile.id = x * 6 + y + 1;
					mapTile.fieldTypeData = ConstData.Instance.shrineFieldData[fieldTypes[y]];
					if(stageMapItemData != null)
					{
						mapTile.mapItemId = stageMapItemData.GetItemIdAtPos(mapTile.id);
						if (mapTile.mapItemId > 0)
						{
							mapTile.MapItem.sprite = SpriteCorrecter.GetSpriteMapItem(mapTile.mapItemId);
							if (mapTile.mapItemId == 3)
							{
								mapTile.mapItemCount.gameObject.SetActive(true);
								mapTile.mapItemCount.text = ShrineBattleData.Instance.nWinConditionRemaining_1.ToString();
							}
						}
					}
					mapTile.MapItem.GetComponent<SetSortingLayer>().OrderInLayer = mapTile.GetComponent<SetSortingLayer>().OrderInLayer + 1;
					__gridShrineMapTiles[x,y] = mapTile;
					__gridShrineMapTiles[x,y].nBattleFieldId = mapBattleFieldLine[y];
					gridPositionArray[x,y] = pos;
				}
			}
		}

		// Smaller maps scale up by the lesser ratio; e.g. 6 lines and 4 columns give 2/16 = 0.125
		// and 2/12 ≈ 0.167, so the scale is 1.125.
		float fHScale = (8.0f - ShrineBattle.mapTotalX) / 16.0f;
		float fVScale = (6.0f - ShrineBattle.mapTotalY) / 12.0f;
		transform.localScale = Vector3.one * (1.0f + Mathf.Min(fHScale, fVScale));
	}

	public ShrineMapTile getShrineMapTileByGrid(int x, int y)
	{
		if (x < 0 || x >= ShrineBattle.mapTotalX || y < 0 || y >= ShrineBattle.mapTotalY)
			return null;
		return __gridShrineMapTiles [x, y];
	}

	public ShrineMapTile[,] getGridShrineMapTiles(){
		return __gridShrineMapTiles;
	}

	public ShrineMapTile[,] getRandomizedGridShrineMapTiles()
	{
		// Clone copies the array of references, so the shuffle reorders only the copy; the tiles
		// themselves are shared.
		ShrineMapTile[,] shrineMapTiles = (ShrineMapTile[,])__gridShrineMapTiles.Clone();
		Shuffle(shrineMapTiles);

		return shrineMapTiles;
	}

	/// <summary>
	/// Fisher–Yates over a row-major flattening: index i maps to [i / width, i % width] and swaps
	/// with j from GameMath.rand(i+1).
	/// </summary>
	static void Shuffle<T>(T[,] array)
	{
		int n = array.Length;
		int width = array.GetLength(1);
		for (int i = n - 1; i > 0; i--)
		{
			int indexI = i / width;
			int indexJ = i % width;

			int j = GameMath.rand(i+1);
			int indexX = j / width;
			int indexY = j % width;

			T value =  array[indexI, indexJ];
			array[indexI, indexJ] = array[indexX, indexY];
			array[indexX, indexY] = value;
		}
	}
	public void clearMapHolder()
	{
		foreach (Transform child in mapHolder.transform)
		{
			Destroy(child.gameObject);
		}		
	}
}
