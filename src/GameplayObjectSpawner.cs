/*
 * Builds each round's block rows and runs the ball volley. Rows come from the loaded map column by
 * column, or from random draws over seven slots driven by the config. Every brick, item, row and
 * ball is taken from the shared pool. Firing launches the head ball and then pooled copies one at
 * a time, counting each launch; the first ball to stop becomes the new head, the rest fly back to
 * it, and a zero count starts the next round. Brick colours use a cyclic index or weighted score
 * bands prepared in OnInit, and the head's rest position is kept in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameplayObjectSpawner : GameplayManagerBase
{
    [SerializeField]
    private Sprite spr_ballNormal;
    [SerializeField]
    private Sprite spr_ballBounce;

    [SerializeField]
    private Transform ballStartPosition;
    [SerializeField]
    private float ballFlyForce;
    [SerializeField]
    private float ballSpawnDelay;
    [SerializeField]
    private float ballReturnSpeed;

    [SerializeField]
    private Color[] blockColors;
    [SerializeField]
    private Color blockSpecialColor;
    [SerializeField]
    private Color blockEmptyColor;
    /// <summary>
    /// Read-only access to the empty colour, which GetColorLerp also blends from.
    /// </summary>
    public Color BrickEmptyColor { get { return blockEmptyColor; } }

    [SerializeField]
    private Item[] itemInfos;
    [SerializeField]
    private BombType[] bombTypeInfos;


    [SerializeField]
    private float portionScore;
    [SerializeField]
    private BlockColors[] blockColorPorpotions;


    /// <summary>
    /// Ball resting at the launch point, waiting to be fired. It is null during a volley until the
    /// first ball stops, and CheckCreateHeadBall fills it only when it is null.
    /// </summary>
    [NonSerialized]
    public Gameplay_Ball headBall;
    /// <summary>
    /// Index into blockColors for the current row, seeded randomly in StartGame and stepped once
    /// per row by RollNextColorIndex.
    /// </summary>
    private int colorIndex = 0;
    /// <summary>
    /// Free column indices for CreateRandomRow; each placement removes its slot, so no two objects
    /// share a column in one row.
    /// </summary>
    private List<int> slots;

    protected override void OnInit()
    {
        slots = new List<int>();
        // The sprites go into static fields on Gameplay_Ball, so every ball reads the same pair.
        Gameplay_Ball.spr_bounce = spr_ballBounce;
        Gameplay_Ball.spr_normal = spr_ballNormal;

        int portion = 0;
        for (int i = 0; i < blockColorPorpotions.Length; i++)
        {
            portion += blockColorPorpotions[i].int_porpotion;
        }

        // Each running sum is divided by the total weight to give cumulative upper limits for
        // GetColorBasedOnScore; e.g. weights 1, 2, 1 sum to 4 and give limits 0.25, 0.75 and 1.
        float mPortion = 0;
        for (int i = 0; i < blockColorPorpotions.Length; i++)
        {
            mPortion += blockColorPorpotions[i].int_porpotion * 1f / portion;
            blockColorPorpotions[i].porpotion = mPortion;
        }
    }

    public override void ClearGame()
    {
        headBall = null;
        savedHeadPosition = ballStartPosition.position;
        isWaitingBall = false;
        // Stopping all coroutines ends any volley still launching, and cour is cleared so
        // SpawnBallToward can start a new one.
        StopAllCoroutines();
        cour = null;
    }

    public override void StartGame()
    {
        CheckCreateHeadBall();
        // Random.Range with ints excludes the upper bound, so the index is always within
        // blockColors.
        colorIndex = UnityEngine.Random.Range(0, blockColors.Length);
    }

    public void LoadObjectFromMap()
    {
        CreateBoard();
    }


    public void CheckCreateHeadBall()
    {
        // Only creates a ball when no head exists, so repeat calls do nothing; the new ball
        // appears at savedHeadPosition.
        if (headBall == null)
        {
            Gameplay_Ball newBall = root.Pool.GetPoolObject<Gameplay_Ball>(PoolObject.Ball);
            newBall.Spawn(savedHeadPosition);
            headBall = newBall;
        }
    }



    #region Non Map Loading

    /// <summary>
    /// Resets the free slots to columns 0 to 6.
    /// </summary>
    private void RefillSlot()
    {
        slots.Clear();
        for (int i = 0; i < 7; i++)
            slots.Add(i);
    }

    /// <summary>
    /// Each of the nine passes shifts the existing rows up one step before adding the next map row,
    /// and RepositionRow lays them all out once at the end.
    /// </summary>
    public void CreateBoard()
    {
        for (int i = 0; i < 9; i++)
        {
            root.RowManage.MoveRowUp();
            CreateNewRow();
        }
        root.RowManage.RepositionRow();
    }

    #endregion

    #region Map Loading

    /// <summary>
    /// Builds one row from the map row at map.pointer and then advances the pointer. When
    /// IsPointerOverMapLength reports false it returns false before taking a row from the pool.
    /// </summary>
    public bool CreateNewRow()
    {
        GameplayMap.Map map = root.Map.map;
		if (!map.IsPointerOverMapLength())
		{
			return false;
		}
        Gameplay_Row row = root.Pool.GetPoolObject<Gameplay_Row>(PoolObject.Row);
        Gameplay_Brick brick = null;
        Gameplay_Item item = null;
        {
			RefillSlot();
	        int rowIndex = map.pointer;
	        root.RowManage.AddRow(row);
	        // The colour index advances once per row, so every brick in the row gets the same
	        // colorIndex.
	        RollNextColorIndex();
	        for (int i = 0; i < 9; i++)
	        {
	            // Each column reads its tile type and its score from two map layers at the same
	            // row; EMPTY tiles leave the column unfilled.
	            int type = map.GetTypeLayerInfo(i, rowIndex);
	            int score = map.GetScoreLayerInfo(i, rowIndex);
	            if ((MapTileType)type == MapTileType.EMPTY)
	                continue;
	
	            MapTileType objType = ((MapTileType)type);
	            SquareBrickBombType bombType = SquareBrickBombType.NONE;
	
	            bool isItem = false;
	            PoolObject poolObject = PoolObject.Item_Empty;
	
	
	            switch (objType)
	            {
	                case MapTileType.SQUARE:
	                    brick = root.Pool.GetPoolObject<Gameplay_Brick>(PoolObject.Brick_Square);
	                    break;
	                case MapTileType.SQUARE_DOUBLE:
	                    // Double squares use the normal square prefab with twice the map score,
	                    // e.g. 7 becomes 14.
	                    score *= 2;
	                    brick = root.Pool.GetPoolObject<Gameplay_Brick>(PoolObject.Brick_Square);
	                    break;
	                case MapTileType.TRIANGLE_A:
	                    brick = root.Pool.GetPoolObject<Gameplay_Brick>(PoolObject.Brick_Triangle_A);
	                    break;
	                case MapTileType.TRIANGLE_B:
	                    brick = root.Pool.GetPoolObject<Gameplay_Brick>(PoolObject.Brick_Triangle_B);
	                    break;
	                case MapTileType.TRIANGLE_C:
	                    brick = root.Pool.GetPoolObject<Gameplay_Brick>(PoolObject.Brick_Triangle_C);
	                    break;
	                case MapTileType.TRIANGLE_D:
	                    brick = root.Pool.GetPoolObject<Gameplay_Brick>(PoolObject.Brick_Triangle_D);
	                    break;
	                // The four bomb tiles share one prefab and differ only in the bomb type passed
	                // to SetBombType below.
	                case MapTileType.SQUARE_HOZ_BOMB:
	                    brick = root.Pool.GetPoolObject<Gameplay_Brick>(PoolObject.Brick_Square_Bomb);
	                    bombType = SquareBrickBombType.HORIZONTAL;
	                    break;
	                case MapTileType.SQUARE_VER_BOMB:
	                    brick = root.Pool.GetPoolObject<Gameplay_Brick>(PoolObject.Brick_Square_Bomb);
	                    bombType = SquareBrickBombType.VERTICAL;
	                    break;
	                case MapTileType.SQUARE_CROSS_BOMB:
	                    brick = root.Pool.GetPoolObject<Gameplay_Brick>(PoolObject.Brick_Square_Bomb);
	                    bombType = SquareBrickBombType.CROSS;
	                    break;
	                case MapTileType.SQUARE_3x3_BOMB:
	                    brick = root.Pool.GetPoolObject<Gameplay_Brick>(PoolObject.Brick_Square_Bomb);
	                    bombType = SquareBrickBombType.AREA;
	                    break;
	                case MapTileType.ITEM_LASER_VERTICAL:
	                    item = root.Pool.GetPoolObject<Gameplay_Item>(PoolObject.Item_Beam_1);
	                    poolObject = PoolObject.Item_Beam_1;
	                    isItem = true;
	                    break;
	                case MapTileType.ITEM_LASER_HORIZONTAL:
	                    item = root.Pool.GetPoolObject<Gameplay_Item>(PoolObject.Item_Beam_2);
	                    poolObject = PoolObject.Item_Beam_2;
	                    isItem = true;
	                    break;
	                case MapTileType.ITEM_LASER_CROSS:
	                    item = root.Pool.GetPoolObject<Gameplay_Item>(PoolObject.Item_Beam_3);
	                    poolObject = PoolObject.Item_Beam_3;
	                    isItem = true;
	                    break;
	                case MapTileType.ITEM_PLUS_BALL:
	                    item = root.Pool.GetPoolObject<Gameplay_Item>(PoolObject.Item_Ball_Plus);
	                    poolObject = PoolObject.Item_Ball_Plus;
	                    isItem = true;
	                    break;
	                case MapTileType.ITEM_PUSH_UPWARD:
	                    item = root.Pool.GetPoolObject<Gameplay_Item>(PoolObject.Item_Ball_Jump);
	                    poolObject = PoolObject.Item_Ball_Jump;
	                    isItem = true;
	                    break;
	            }
	            // Items take their sprite from itemInfos by pool type. Bricks get the map score
	            // for both values, a colour from the score bands, and the bomb sprite, which for
	            // plain bricks is the NONE entry or null.
	            if (isItem)
	            {
	                item.SetInfo(poolObject, GetItemSprite(poolObject), row);
	                row.SetObjectAtIndex(item, i);
	            }
	            else
	            {
	                brick.SetInfo(colorIndex, score, score, row);
	                brick.SetColor(GetColorBasedOnScore(score));
	                brick.SetBombType(bombType, GetBombSprite(bombType));
	                row.SetObjectAtIndex(brick, i);
	            }
	        }
	
	        // The pointer moves only after the row is filled, so the next call reads the following
	        // map row.
	        map.NextPosition();
	        row.RepositionObjects();
		}
        return true;
    }

    /// <summary>
    /// Builds a random row scored at the current game score. It holds an optional extra item from
    /// the config, a config-chosen number of bricks, and always one Item_Ball_Plus, each in a
    /// distinct random slot.
    /// </summary>
    public void CreateRandomRow()
    {
        Gameplay_Row row = root.Pool.GetPoolObject<Gameplay_Row>(PoolObject.Row);
        root.RowManage.AddRow(row);
        RefillSlot();
        int score = root.gameScore;
        Gameplay_Brick brick;
        int slotIndex;

        PoolObject additionalItem = root.Config.GetAdditionalItemSpawn();
        bool hasAdditionalItem = additionalItem != PoolObject.Item_Empty;

        if (hasAdditionalItem)
        {
            // Random.Range with ints excludes the upper bound, so any slot still in the list can
            // be drawn.
            slotIndex = slots[UnityEngine.Random.Range(0, slots.Count)];
            slots.Remove(slotIndex);
            Gameplay_Item item = root.Pool.GetPoolObject<Gameplay_Item>(additionalItem);
            item.SetInfo(additionalItem, GetItemSprite(additionalItem), row);
            row.SetObjectAtIndex(item, slotIndex);
        }

        // The config is told whether a slot is already taken. With seven slots plus the closing
        // ball item, it must return at most five with the extra item and six without, since
        // drawing from an empty slot list throws.
        int rowSpawnCount = root.Config.GetRowSpawnCount(hasAdditionalItem);
        RollNextColorIndex();
        for (int i = 0; i < rowSpawnCount; ++i)
        {
            slotIndex = slots[UnityEngine.Random.Range(0, slots.Count)];
            slots.Remove(slotIndex);

            PoolObject type = root.Config.GetBrickType();

            int mutiplier = root.Config.GetBrickPointMultiply();
            int finalScore = mutiplier * score;

            brick = root.Pool.GetPoolObject<Gameplay_Brick>(type);
            // A multiplier above 1 gives colour index -1, which GetColor and GetColorLerp map to
            // blockSpecialColor; e.g. game score 12 with multiplier 3 gives a 36-point brick whose
            // second value stays 12.
            if (mutiplier > 1)
            {
                brick.SetInfo(-1, finalScore, score, row);
            }
            else
            {
                brick.SetInfo(colorIndex, finalScore, score, row);
            }
            row.SetObjectAtIndex(brick, slotIndex);
        }

        // Every random row ends with a ball-plus item in one of the remaining slots.
        slotIndex = slots[UnityEngine.Random.Range(0, slots.Count)];
        slots.Remove(slotIndex);
        PoolObject extra = PoolObject.Item_Ball_Plus;
        Gameplay_Item extraItem = root.Pool.GetPoolObject<Gameplay_Item>(extra);
        extraItem.SetInfo(extra, GetItemSprite(extra), row);
        row.SetObjectAtIndex(extraItem, slotIndex);
        row.RepositionObjects();

    }
    #endregion

    #region Item Configurations
    /// <summary>
    /// Returns the sprite of the first itemInfos entry for the type, or null when none is
    /// configured.
    /// </summary>
    public Sprite GetItemSprite(PoolObject type)
    {
        for (int i = 0; i < itemInfos.Length; i++)
        {
            if (itemInfos[i].type == type)
            {
                return itemInfos[i].spr;
            }
        }
        return null;
    }

    /// <summary>
    /// Same lookup for bomb sprites; returns null when bombTypeInfos has no entry for the type.
    /// </summary>
    public Sprite GetBombSprite(SquareBrickBombType bombType)
    {
        for (int i = 0; i < bombTypeInfos.Length; i++)
        {
            if (bombTypeInfos[i].type == bombType)
            {
                return bombTypeInfos[i].spr;
            }
        }
        return null;
    }

    /// <summary>
    /// Inspector entry pairing a pool type with its item sprite.
    /// </summary>
    [Serializable]
    public class Item
    {
        public PoolObject type;
        public Sprite spr;
    }
    /// <summary>
    /// Inspector entry pairing a bomb type with its sprite.
    /// </summary>
    [Serializable]
    public class BombType
    {
        public SquareBrickBombType type;
        public Sprite spr;
    }
    #endregion

    /// <summary>
    /// Steps cyclically through blockColors; with four colours, index 3 wraps to 0.
    /// </summary>
    private void RollNextColorIndex()
    {
        ++colorIndex;
        if (colorIndex >= blockColors.Length)
            colorIndex = 0;
    }

    #region Ball Management

    /// <summary>
    /// Starts a volley only when none is running, so calls made while balls are still launching are
    /// ignored.
    /// </summary>
    public void SpawnBallToward(Vector3 direction)
    {
        if (cour == null)
        {
            cour = StartCoroutine(SpawnBall(direction));
        }
    }

    /// <summary>
    /// Launches root.ballSpawnCount balls, starting with the head ball itself and then fresh pooled
    /// balls, one every ballSpawnDelay seconds, while the panel shows how many remain.
    /// </summary>
    private IEnumerator SpawnBall(Vector3 direction)
    {
        isWaitingBall = true;
        // The wait count is rebuilt from zero and raised per launch, so ReduceWaitBall can end the
        // round once every launched ball has reported back.
        waitBallCount = 0;
        int scoreSpawn = root.ballSpawnCount;
        UISystem.GetPanel<PanelGameplay>().SetScoreSpawn(scoreSpawn);

        // Launches happen in the z = 0 plane. The direction is flattened and normalised, so
        // ballFlyForce alone sets the launch force.
        Vector3 spawnPosition = headBall.transform.position;
        spawnPosition.z = 0;
        direction.z = 0;
        direction.Normalize();

        Vector3 flyForce = direction * ballFlyForce;
        Gameplay_Ball ball = null;

        ball = headBall;
        UISystem.GetPanel<PanelGameplay>().SetButtonSkip(true);
        // Clearing headBall lets StopBall make the first ball that stops the new head.
        headBall = null;
        // The do-while fires at least one ball even when ballSpawnCount is zero or less. With a
        // count of 3, the head and then two pooled balls are launched, with a delay after each
        // launch, the last included.
        do
        {

            scoreSpawn--;

            waitBallCount++;
            ball.point = 1;
            ball.Spawn(spawnPosition);
            ball.FlyFree(flyForce);
            UISystem.GetPanel<PanelGameplay>().SetScoreSpawn(scoreSpawn);
            // A new ball is taken only while launches remain, and it is parked at the launch point
            // until its turn.
            if (scoreSpawn > 0)
            {
                ball = root.Pool.GetPoolObject<Gameplay_Ball>(PoolObject.Ball);
                ball.transform.position = spawnPosition;
            }
            else
                ball = null;

            yield return EUtils.Yielder.GetTimeYielder(ballSpawnDelay);
        }
        while (scoreSpawn > 0);
        // cour stays set until the delay after the last launch ends, so SpawnBallToward ignores
        // calls until then.
        cour = null;
    }

    /// <summary>
    /// Ends the volley at once. It stops launching, turns off the wait gate so later ReduceWaitBall
    /// calls do nothing, recycles all in-use objects in the ball pool, and rebuilds the head at
    /// savedHeadPosition.
    /// </summary>
    public void Skip()
    {
        if (cour != null)
        {
            StopCoroutine(cour);
            cour = null;
        }
        isWaitingBall = false;
        root.Pool.ClearPool(PoolObject.Ball);
        headBall = null;
        CheckCreateHeadBall();
    }

    public void MarkBallAsBounce(Gameplay_Ball ball)
    {
        ball.IsBounce = true;
    }

    /// <summary>
    /// The first ball to stop while there is no head becomes the head: it is halted, respawned at
    /// its own x on the launch height, and that point is saved. Later balls fly back to the head's
    /// position at ballReturnSpeed.
    /// </summary>
    public void StopBall(Gameplay_Ball ball)
    {
        Vector3 stopPosition = Vector3.zero;
        if (headBall == null)
        {
            headBall = ball;
            ball.StopBall();
            stopPosition = new Vector3(ball.transform.position.x, ballStartPosition.position.y, 0);
            ball.Spawn(stopPosition);
            savedHeadPosition = stopPosition;
        }
        else
        {
            stopPosition = headBall.transform.position;
            ball.FlyReturnHome(stopPosition, ballReturnSpeed);
        }
    }
    [SerializeField]
    private int waitBallCount;

    /// <summary>
    /// Ignored unless a volley is being waited on, so calls after Skip or after the round has
    /// started again have no effect.
    /// </summary>
    public void ReduceWaitBall()
    {
        if (!isWaitingBall)
        {
            return;
        }
        waitBallCount--;
        // Fires when the last ball in flight is counted. The counter closes, so balls counted
        // after this cannot call StartNewRound again.
        if (waitBallCount <= 0)
        {
            isWaitingBall = false;
            root.StartNewRound();
        }
    }
    /// <summary>
    /// Adds one more ball to wait for, which holds back the next round until that ball is also
    /// reported through ReduceWaitBall.
    /// </summary>
    public void AddWaitBall()
    {
        waitBallCount++;
    }


    #endregion

    #region Colors

    /// <summary>
    /// Index -1 selects the special colour; any other value must be a valid blockColors index.
    /// </summary>
    public Color GetColor(int colorIndex)
    {
        if (colorIndex == -1)
            return blockSpecialColor;

        return blockColors[colorIndex];
    }

    /// <summary>
    /// Picks the first band whose cumulative limit exceeds the score's share of
    /// CurrentHighestScore. With limits 0.25, 0.75, 1 and a highest score of 40, score 12 gives 0.3
    /// and band 1. A share of 1 or more falls through to the last band, which the zero check also
    /// returns before any division.
    /// </summary>
    public Color GetColorBasedOnScore(int score)
    {
        int gameScore = root.CurrentHighestScore;
        if (gameScore == 0)
        {
            return blockColorPorpotions[blockColorPorpotions.Length - 1].color;
        }

        float mPortion = (score * 1f / gameScore);
        int mColor = blockColorPorpotions.Length - 1;
        for (int i = 0; i < blockColorPorpotions.Length; i++)
        {
            if (mPortion < blockColorPorpotions[i].porpotion)
            {
                mColor = i;
                break;
            }
        }

        return blockColorPorpotions[mColor].color;
    }

    /// <summary>
    /// Uses equal bands of 1/n over blockColors: the loop stops at the first band boundary above
    /// the share and takes the colour before it. With four colours, share 0.3 stops at 0.5 and
    /// gives index 1; shares of 0.75 or more keep the last colour.
    /// </summary>
    public Color GetColorBasedOnScoreEvenly(int score)
    {
        int gameScore = root.CurrentHighestScore;
        if (gameScore == 0)
        {
            return blockColors[blockColors.Length - 1];
        }

        float actualPortion = (score * 1f / gameScore);
        float portion = 1f / blockColors.Length;
        int mColor = blockColors.Length - 1;
        for (int i = 0; i < blockColors.Length; i++)
        {
            if (actualPortion < portion * (i))
            {
                mColor = i - 1;
                break;
            }
        }

        return blockColors[mColor];
    }

    /// <summary>
    /// Blends from blockEmptyColor toward the brick's colour; Color.Lerp clamps lerp to 0..1, so 0
    /// gives the empty colour and 1 the full one.
    /// </summary>
    public Color GetColorLerp(int colorIndex, float lerp)
    {
        Color color;
        if (colorIndex == -1)
            color = blockSpecialColor;
        else
            color = blockColors[colorIndex];

        return Color.Lerp(blockEmptyColor, color, lerp);
    }

    #endregion

    #region Save/Load
    /// <summary>
    /// Handle of the running volley coroutine; null when no volley is launching.
    /// </summary>
    private Coroutine cour;
    /// <summary>
    /// Where the head ball rests and respawns; updated when a ball stops and restored by LoadState.
    /// </summary>
    private Vector3 savedHeadPosition;
    /// <summary>
    /// Gate for ReduceWaitBall, true from the start of a volley until the last ball is counted or
    /// Skip runs.
    /// </summary>
    private bool isWaitingBall;
    public override void LoadState()
    {
        // A missing or empty saved value falls back to the launch point; otherwise the string
        // holds the saved Vector3 as JSON.
        string ballPosition = PlayerPrefs.GetString(PrefKey.BALL_POSITION, null);
        if (string.IsNullOrEmpty(ballPosition))
        {
            savedHeadPosition = ballStartPosition.position;
        }
        else
        {
            savedHeadPosition = JsonUtility.FromJson<Vector3>(ballPosition);
        }
        // The head is built after the position is known, so it appears where it was left.
        CheckCreateHeadBall();
    }

    public override void SaveState()
    {
        // With no head, as during a volley, the launch point is stored instead of
        // savedHeadPosition.
        if(headBall != null)
        {
            PlayerPrefs.SetString(PrefKey.BALL_POSITION,  JsonUtility.ToJson(savedHeadPosition));
        }
        else
        {
                PlayerPrefs.SetString(PrefKey.BALL_POSITION, JsonUtility.ToJson(ballStartPosition.position));
        }
        
    }
    #endregion
    
    /// <summary>
    /// int_porpotion is the inspector weight. porpotion is the cumulative limit, which is
    /// recomputed by OnInit and never serialised.
    /// </summary>
    [Serializable]
    private class BlockColors
    {
        public Color color;
        public int int_porpotion;
        [NonSerialized]
        public float porpotion;
    }
}
