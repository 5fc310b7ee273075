/*
 * Loads level data from text resources: a table of starting ball counts for each level, and, for
 * each level, a grid of tile types and tile scores nine columns wide. LoadMap also derives
 * mapScore, the score target used for star ratings. The map pointer is a row counter that
 * NextPosition advances. Both the pointer and mapScore are saved and restored through PlayerPrefs.
 */
using System;
using UnityEngine;

public class GameplayMap : GameplayManagerBase
{
	[SerializeField]
	private string mapPrefix;
	public Map map;
	public int mapScore;
	[SerializeField]
	private string gameLevelFile;
	private int[] startingBalls;

	/// <summary>
	/// Holds the two flat layers; each row has 9 cells, so maxLayer is the row count.
	/// </summary>
	public class Map
	{
		public int[] typeLayer;
		public int[] scoreLayer;
		public int pointer;
		public int maxLayer;

		public void SetLayer(int[] typeLayer, int[] scoreLayer)
		{
			this.typeLayer = typeLayer;
			this.scoreLayer = scoreLayer;

			maxLayer = typeLayer.Length / 9;
		}

		/// <summary>
		/// y counts rows from the end of the array. With maxLayer 20, x 3 and y 0, the lookup reads
		/// index 19 × 9 + 3 = 174, in the last row.
		/// </summary>
		public int GetTypeLayerInfo(int x, int y)
		{
			int index = (maxLayer - y - 1) * 9 + x;

			return typeLayer[index];
		}

		public int GetScoreLayerInfo(int x, int y)
		{
			int index = (maxLayer - y - 1) * 9 + x;

			return scoreLayer[index];
		}

		public void ResetPointer()
		{
			pointer = 0;
		}

		public void NextPosition()
		{
			pointer++;
		}

		/// <summary>
		/// Returns true while the pointer is below the row count, meaning rows remain.
		/// </summary>
		public bool IsPointerOverMapLength()
		{
			return pointer < maxLayer;
		}
	}

	protected override void OnInit()
    {
		map = new Map();
		LoadGameLevelFile();
	}

	/// <summary>
	/// Each line of the file is one integer; line i holds the starting balls for level i + 1.
	/// </summary>
	private void LoadGameLevelFile()
	{
		TextAsset mapdata = Resources.Load<TextAsset>(string.Format("Maps/{0}", gameLevelFile));
		
		string[] elements = mapdata.text.Split('\n');
		startingBalls = new int[elements.Length];
		
		for (int i=0; i<elements.Length; i++)
		{
			startingBalls[i] = int.Parse(elements[i]);
		}
    }

	public override void StartGame()
	{

	}

	public void ResetPointer()
	{
		map.ResetPointer();
	}

	/// <summary>
	/// The file holds the type list, a '.', then the score list, each comma-separated. Levels 1–5
	/// use fixed targets. Other levels count block tiles, take rows = floor(count / 2) + 2, and sum
	/// 10 × (1 + … + rows). For 7 blocks that gives 5 rows and a target of 150.
	/// </summary>
	public void LoadMap()
	{
        int level = root.Save.level;
        TextAsset mapdata = Resources.Load<TextAsset>(string.Format("Maps/mapdata{0}", level));
		string[] layers = mapdata.text.Split('.');
		string[] typeLayer = layers[0].Split(',');
		string[] scoreLayer = layers[1].Split(',');

		int[] typeLayer_int = new int[typeLayer.Length];
		int[] scoreLayer_int = new int[scoreLayer.Length];

		for (int i = 0; i < typeLayer_int.Length; i++)
		{
			typeLayer_int[i] = int.Parse(typeLayer[i]);
		}

		for (int i = 0; i < scoreLayer_int.Length; i++)
		{
			scoreLayer_int[i] = int.Parse(scoreLayer[i]);
		}

		map.SetLayer(typeLayer_int, scoreLayer_int);

        switch (level)
        {
            case 1:
                mapScore = 10;
                break;
            case 2:
                mapScore = 60;
                break;
            case 3:
                mapScore = 550;
                break;
            case 4:
                mapScore = 270;
                break;
            case 5:
                mapScore = 780;
                break;
            default:
                int totalObj = 0;
                for (int i = 0; i < typeLayer_int.Length; i++)
                {
                    switch ((MapTileType)typeLayer_int[i])
                    {
                        //blocks
                        case MapTileType.SQUARE:
                        case MapTileType.SQUARE_DOUBLE:
                        case MapTileType.TRIANGLE_A:
                        case MapTileType.TRIANGLE_B:
                        case MapTileType.TRIANGLE_C:
                        case MapTileType.TRIANGLE_D:
                        case MapTileType.SQUARE_HOZ_BOMB:
                        case MapTileType.SQUARE_VER_BOMB:
                        case MapTileType.SQUARE_CROSS_BOMB:
                        case MapTileType.SQUARE_3x3_BOMB:
                            totalObj++;
                            break;
                        default:
                            break;
                    }
                }

                int line = Mathf.FloorToInt((float)totalObj / 2) + 2;
                int baseScore = 10;
                mapScore = 0;
                for (int i = 0; i < line; i++)
                {
                    mapScore += baseScore * (i + 1);
                }
                break;
        }
	}

	/// <summary>
	/// Missing keys give pointer 0 and score 0.
	/// </summary>
	public override void LoadState()
	{
		map.pointer = PlayerPrefs.GetInt(PrefKey.SAVED_MAP_POINTER, 0);
		mapScore = PlayerPrefs.GetInt(PrefKey.SAVED_MAP_SCORE, 0);
    }

	public override void SaveState()
	{
		PlayerPrefs.SetInt(PrefKey.SAVED_MAP_POINTER, map.pointer);
		PlayerPrefs.SetInt(PrefKey.SAVED_MAP_SCORE, mapScore);
    }

	/// <summary>
	/// Levels are 1-based, so level 1 reads the first entry of the table.
	/// </summary>
	public int GetStartingBallCount()
	{
        int level = root.Save.level;
        return startingBalls[level - 1];
    }
}
