using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameplayRowManage : GameplayManagerBase
{
    #region Class

    /// <summary>
    /// Chứa thông tin về hàng kể cả khi không có hàng
    /// </summary>
    [Serializable]
    public class RowInfo
    {
        /// <summary>
        /// Null when the slot is empty; the slot itself and its two positions always exist.
        /// </summary>
        public Gameplay_Row row;

        /// <summary>
        /// position is the slot's resting point, targetPosition is one row spacing lower, where a
        /// forward move ends.
        /// </summary>
        public Vector3 position, targetPosition;

        public RowInfo()
        { }

        public bool HasRow()
        {
            return row != null;
        }

        public bool HasAnyBrick()
        {
            return row != null && row.HasAnyBrick();
        }

        /// <summary>
        /// Dịch chuyển vị trí của hàng, dùng khi move tới move lùi
        /// </summary>
        /// <param name="lerp"></param>
        public void LerpPositonInternal(float lerp)
        {
            // Caller must check HasRow first, row is dereferenced without a null check.
            row.transform.position = Vector3.Lerp(position, targetPosition, lerp);
        }

        /// <summary>
        /// Dịch chuyển vị trí của hàng, dùng khi reset sau khi move lùi
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="lerp"></param>
        public void LerpPositionExternal(Vector3 from, Vector3 to, float lerp)
        {
            row.transform.position = Vector3.Lerp(from, to, lerp);
        }

        public void RemoveRow()
        {
            if (row != null)
            {
                // The row goes back to its pool before the reference is dropped, so the slot no
                // longer owns it.
                row.RecycleObject();
                row = null;
            }
        }
    }

    #endregion

    #region Fields and methods of class

    [SerializeField]
    Transform rowSpawnPosition;

    [SerializeField]
    float rowMoveTime, rowBackwardTime;
    public Vector2 rowSpacing;

    /// <summary>
    /// Nine slots, index 0 at the spawn point and index 8 lowest on the board.
    /// </summary>
    RowInfo[] rowInfos;

    bool isAnimated;
    #endregion

    #region Attribute

    #endregion

    #region Unity methodss

    #endregion

    #region Methods

    /// <summary>
    /// Lấy độ cao điểm
    /// </summary>
    /// <returns></returns>
    public int GetCurrentHighestScore()
    {
        // Starts at 0, so an empty board or one with only items returns 0.
        int point = 0;
        // Find the highest point
        for (int i = 0; i < rowInfos.Length; i++)
        {
            if (rowInfos[i].HasRow())
            {
                Gameplay_Row row = rowInfos[i].row;
                for (int j = 0; j < row.Objects.Length; j++)
                {
                    if (row.Objects[j] is Gameplay_Brick)
                    {
                        var brick = (Gameplay_Brick)row.Objects[j];
                        if (brick.CurrentPoint > point)
                        {
                            point = brick.CurrentPoint;
                        }
                    }
                }
            }
        }
        return point;
    }

    /// <summary>
    /// Cập nhật màu sắc của gạch khi reload
    /// </summary>
    public void UpdateBrickColorAll()
    {
        var spawner = root.ObjectSpawner;
        for (int i = 0; i < rowInfos.Length; i++)
        {
            if (rowInfos[i].HasRow())
            {
                Gameplay_Row row = rowInfos[i].row;
                for (int j = 0; j < row.Objects.Length; j++)
                {
                    if (row.Objects[j] is Gameplay_Brick)
                    {
                        var brick = (Gameplay_Brick)row.Objects[j];
                        brick.SetColor(spawner.GetColorBasedOnScore(brick.CurrentPoint));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Slot i rests at spawn y minus i spacings, e.g. spawn y 5 and spacing 1 put slot 2 at 3 and
    /// its target at 2.
    /// </summary>
    protected override void OnInit()
    {
        rowInfos = new RowInfo[9];

        var posi = rowSpawnPosition.position;
        for (int i = 0; i < rowInfos.Length; i++)
        {
            rowInfos[i] = new RowInfo();
            rowInfos[i].row = null;
            rowInfos[i].position = new Vector3(0f, posi.y - (i) * rowSpacing.y);
            rowInfos[i].targetPosition = new Vector3(0f, posi.y - (i + 1) * rowSpacing.y);
        }
    }

    /// <summary>
    /// Only drops references without recycling rows, and stopping coroutines here leaves no move
    /// half done with isAnimated stuck true.
    /// </summary>
    public override void ClearGame()
    {
        isAnimated = false;
        for (int i = 0; i < rowInfos.Length; i++)
        {
            rowInfos[i].row = null;
        }
        StopAllCoroutines();
    }

    public void AddRow(Gameplay_Row row)
    {
        row.level = 0;
        // Overwrites slot 0 without recycling whatever row was there.
        rowInfos[0].row = row;
        row.Spawn(rowInfos[0].position);
    }

    /// <summary>
    /// Respawn all rows at their positions
    /// </summary>
    public void RepositionRow()
    {
        // Spawn is called again even for rows already on the board, which snaps each one to its
        // slot.
        for (int i = 0; i < 9; i++)
        {
            if (rowInfos[i].HasRow())
            {
                rowInfos[i].row.Spawn(rowInfos[i].position);
            }
        }
    }

    /// <summary>
    /// Move row to the next position
    /// </summary>
    public void MoveRowUp()
    {
        // Shifts references one slot down; the row in slot 8 is dropped without recycling.
        for (int i = 8; i >= 1; i--)
        {
            rowInfos[i].row = rowInfos[i - 1].row;
        }
        rowInfos[0].row = null;
    }

    /// <summary>
    /// index must be 0 to 8 or the array access throws.
    /// </summary>
    public void AddRow(Gameplay_Row row, int index)
    {
        row.level = index;
        rowInfos[index].row = row;
        row.Spawn(rowInfos[index].position);
    }

    /// <summary>
    /// Gọi khi mạng còn gạch và cần move về phía trước
    /// </summary>
    public void MoveRowForward(OnAction<bool> onMoveRowCompleted)
    {
        //clear used items before moving
        if (!isAnimated)
        {
            // Used items are cleared before the move so they do not travel with the rows.
            ClearRowUsedItems();
            // Calls while a move is already running are ignored and their callback never fires.
            StartCoroutine(_MoveRowForward(onMoveRowCompleted));
        }
    }

    /// <summary>
    /// Sử dụng vật laser, kiểm tra dải hàng có vật cần giảm điểm hay không
    /// </summary>
    public void ReduceBrickPointWithLaser(LaserMode mode, Gameplay_Row rowBelong, int indexOfItem, int reducePoint)
    {
        //reduce point of brick in same row
        if (mode == LaserMode.HORIZONTAL || mode == LaserMode.BOTH)
        {
            rowBelong.ReduceBrickPointInAllRow(reducePoint);
        }        
        //reduce point of brick in same vertical
        //skip if the row has no brick inside
        if (mode == LaserMode.VERTICAL || mode == LaserMode.BOTH)
        {
            // Every row is checked at the same column, including rowBelong itself.
            for (int i = 0; i < rowInfos.Length; i++)
            {
                if (rowInfos[i].HasRow())
                {
                    rowInfos[i].row.CheckReduceBrickPointInPosition(indexOfItem, reducePoint);
                }
            }
        }
    }

    /// <summary>
    /// Sử dụng vật bom, kiểm tra dải hàng có vật cần phá hủy hay không, kiểm tra điều kiện dựa theo người chơi, không thể gọi trực tiếp
    /// </summary>
    public void DestroyBrickWithBomb(SquareBrickBombType bombType, Gameplay_Row rowBelong, int indexOfBomb)
    {
        //destroy all brick in same row
        if (bombType == SquareBrickBombType.HORIZONTAL || bombType == SquareBrickBombType.CROSS)
        {
            rowBelong.ClearAll();
        }
        //destroy all brick in same vertical
        if (bombType == SquareBrickBombType.VERTICAL || bombType == SquareBrickBombType.CROSS)
        {
            for (int i = 0; i < rowInfos.Length; i++)
            {
                if (rowInfos[i].HasRow())
                {
                    rowInfos[i].row.ClearBrickInPosition(indexOfBomb);
                }
            }
        }
        //destroy all brick in 3x3 square around bomb
        if (bombType == SquareBrickBombType.AREA)
        {
            RowObject rowObject;

            List<Gameplay_Brick> bAreas = new List<Gameplay_Brick>();
            // Returns -1 if rowBelong is not on the board; then only slot 0 is checked, as the
            // middle row below.
            int index = GetRowIndex(rowBelong);
            //move to the row before row contain bomb
            index--;
            //3x3 check target
            //there are three row need to be check
            for (int j = 0; j < 3; j++)
            {
                //skip if the row before not exist
                if (index < 0 || index >= rowInfos.Length || !rowInfos[index].HasRow())
                {
                    // index still advances so the next pass checks the next row down.
                    index++;
                    continue;
                }
                //check three object in each row
                //each object only check its index plus or minus 1
                int indexInRow = indexOfBomb - 1;
                for (int i = 0; i < 3; i++)
                {
                    //skip index which is invalid
                    if (indexInRow < 0 || indexInRow >= 9)
                    {
                        indexInRow++;
                        continue;
                    }
                    rowObject = rowInfos[index].row.Objects[indexInRow];
                    //ignore all object in row which not a brick
                    if (rowObject != null && rowObject is Gameplay_Brick)
                    {
                        bAreas.Add(rowObject as Gameplay_Brick);
                    }
                    indexInRow++;
                }
                index++;
            }
            // Bricks are collected first and reduced afterwards, so reducing one cannot change
            // what the 3x3 scan finds.
            for (int i = 0; i < bAreas.Count; i++)
            {
                // Reducing by the full current point takes each brick to zero.
                bAreas[i].ReducePoint(bAreas[i].CurrentPoint);
            }
        }
    }

    /// <summary>
    ///  Clear all row used item
    /// </summary>
    private void ClearRowUsedItems()
    {
        for (int i = 0; i < rowInfos.Length; i++)
        {
            if (rowInfos[i].HasRow())
            {
                rowInfos[i].row.ClearUsedItem();
            }
        }
    }

    private int GetRowIndex(Gameplay_Row row)
    {
        for (int i = 0; i < rowInfos.Length; i ++)
        {
            if (rowInfos[i].row == row)
            {
                return i;
            }
        }
        return -1;
    }

    //tat ca hang tien ve truoc 1 doan
    IEnumerator _MoveRowForward(OnAction<bool> onMoveRowCompleted)
    {
        isAnimated = true;

        // Real time, so the pause ignores Time.timeScale, while the move below uses scaled
        // deltaTime.
        yield return new WaitForSecondsRealtime(0.15f);

        //Move to the previous position
        float timer = 0f;
        float lerp = 0f;
        // The last pass runs with lerp 1, so the rows end exactly on their new slot positions.
        while (lerp < 1f)
        {
            lerp = Mathf.Clamp01(timer / rowMoveTime);
            for(int i=0;i < rowInfos.Length; i++)
            {
                if (rowInfos[i].HasRow())
                {
                    rowInfos[i].LerpPositonInternal(lerp);
                }
            }

            timer += Time.deltaTime;
            yield return EUtils.Yielder.waitForEndOfFrame;
        }


        //Check any brick in the last row -> game over
        if (rowInfos[rowInfos.Length - 1].HasAnyBrick())
        {
            onMoveRowCompleted(false);
            isAnimated = false;
            yield break;
        }

        //Clear the last row
        if (rowInfos[rowInfos.Length - 1].HasRow())
        {
            // Items in the last slot are cleared and the row goes back to its pool before it
            // falls off the end in the shift below.
            rowInfos[rowInfos.Length - 1].row.ClearAllItems();
            rowInfos[rowInfos.Length - 1].RemoveRow();
        }

        //Move down the row
        for (int i = rowInfos.Length - 1; i > 0; i--)
        {
            // Only references shift here; the row transforms already sit at their new slot
            // positions from the lerp.
            rowInfos[i].row = rowInfos[i - 1].row;
        }

        rowInfos[0].row = null;

        onMoveRowCompleted(true);
        isAnimated = false;
    }

    public void MoveRowBackward(OnAction<bool> onMoveRowCompleted)
    {
        if (!isAnimated)
        {
            StartCoroutine(_MoveRowBackward(onMoveRowCompleted));
        }
    }

    /// <summary>
    /// Pulls the board up three slots, clearing whatever is in slots 0 to 2.
    /// </summary>
    IEnumerator _MoveRowBackward(OnAction<bool> onMoveRowCompleted)
    {
        isAnimated = true;

        //Move out 3 top rows
        yield return EUtils.Yielder.GetRealTimeYielder(0.5f);
        for (int i = 0; i < 3; i++)
        {
            if (rowInfos[i].HasRow())
            {
                rowInfos[i].row.ClearAll();
                rowInfos[i].RemoveRow();
            }
        }

        float timer = 0f;
        float lerp = 0f;
        while (lerp < 1f)
        {
            lerp = Mathf.Clamp01(timer / rowBackwardTime);
            for (int i = 3; i < rowInfos.Length; i++)
            {
                if (rowInfos[i].HasRow())
                {
                    // Rows 3 to 8 slide up to the slot three above, e.g. slot 5 goes to slot 2.
                    rowInfos[i].LerpPositionExternal(rowInfos[i].position, rowInfos[i - 3].position, lerp);
                }
            }

            // Unscaled time, so the backward move still runs while the game is paused with
            // timeScale 0.
            timer += Time.unscaledDeltaTime;
            yield return EUtils.Yielder.waitForEndOfFrame;
        }

        //Move down the rows
        for (int i = 0; i < rowInfos.Length; i++)
        {
            // The three lowest slots end up empty after the shift.
            if (i >= rowInfos.Length - 3)
            {
                rowInfos[i].row = null;
            }
            else
            {
                rowInfos[i].row = rowInfos[i + 3].row;
            }
        }

        onMoveRowCompleted(true);
        isAnimated = false;
    }

    /// <summary>
    /// Lưu giữ trạng thái của từng hàng
    /// </summary>
    public override void SaveState()
    {
        // Format: rows joined by '#', objects by ';', fields by ','. An empty row writes nothing
        // between the '#'.
        System.Text.StringBuilder saveStr = new System.Text.StringBuilder();
        int rID = 0;

        //for each row
        // #: separator
        foreach(RowInfo r in rowInfos)
        {
            if (rID > 0)
            {
                saveStr.Append('#');
            }
            if (r.row != null)
            {
                int objID = 0;
                //for each object in row
                // ;: separator
                foreach (RowObject o in r.row.Objects)
                {
                    if (objID > 0)
                    {
                        saveStr.Append(';');
                    }
                    if (o == null)
                    {
                        // Empty cells write type -1, which LoadState skips.
                        saveStr.Append("-1,0");
                    }
                    else
                    {
                        // Non-brick objects write only their pool type.
                        saveStr.Append((int)o.GetPoolType);
                        //if object is brick
                        //	id,color,point,basepoint,bombtype
                        if (o is Gameplay_Brick)
                        {
                            var gb = o as Gameplay_Brick;
                            saveStr.Append(',').Append(gb.ColorIndex);
                            saveStr.Append(',').Append(gb.CurrentPoint);
                            saveStr.Append(',').Append(gb.BasePoint);
                            saveStr.Append(',').Append((int)gb.GetBombType);
                        }
                    }

                    objID++;
                }
            }
            rID++;
        }

        PlayerPrefs.SetString(PrefKey.SAVED_ROW, saveStr.ToString());
    }

    /// <summary>
    /// Khi load hàng, chỉ tạo vật thể mà không tác động logic
    /// </summary>
    public override void LoadState()
    {
        // The row count in the string must not exceed 9 or rowInfos[rid] throws; malformed numbers
        // throw in int.Parse.
        string idStr = PlayerPrefs.GetString(PrefKey.SAVED_ROW);
        if (!string.IsNullOrEmpty(idStr))
        {
            string[] savedRows = idStr.Split('#');
            // row[] objId
            int rid = 0;
            foreach (string savedRow in savedRows)
            {
                //skip if this row is empty
                if (string.IsNullOrEmpty(savedRow) == true)
                {
                    // An empty segment leaves the slot empty, keeping the later rows at their
                    // saved indices.
                    rowInfos[rid].row = null;
                    rid++;
                    continue;
                }
                string[] objs = savedRow.Split(';');
                //for each object in each row
                // ;: separator
                int objId = 0;
                Gameplay_Row newRow = root.Pool.GetPoolObject<Gameplay_Row>(PoolObject.Row);
                foreach (string savedObject in objs)
                {
                    string[] fields = savedObject.Split(',');
                    int id = int.Parse(fields[0]);
                    //Dont spawn object if id < 0
                    if (id >= 0)
                    {
                        // The saved number is cast back to the pool enum, so its values must stay
                        // in the same order for old saves to load.
                        PoolObject type = (PoolObject)id;
                        Gameplay_PoolObject obj = root.Pool.GetPoolObject<Gameplay_PoolObject>(type);
                        RowObject rowObj = obj as RowObject;
                        if (obj is Gameplay_Brick)
                        {
                            //load color id, current point and base point
                            int color = int.Parse(fields[1]);
                            int point = int.Parse(fields[2]);
                            int basePoint = int.Parse(fields[3]);
                            SquareBrickBombType squareBrickBombType = (SquareBrickBombType)int.Parse(fields[4]);
                            (obj as Gameplay_Brick).SetInfo(color, point, basePoint, newRow);
                            (obj as Gameplay_Brick).SetBombType(squareBrickBombType, root.ObjectSpawner.GetBombSprite(squareBrickBombType));
                            (obj as Gameplay_Brick).SetColor(root.ObjectSpawner.GetColorBasedOnScore(point));
                        }
                        else if (obj is Gameplay_Item)
                        {
                            (obj as Gameplay_Item).SetInfo(type, root.ObjectSpawner.GetItemSprite(type), newRow);
                        }
                        // Stored at objId, so cell positions in the string map straight to
                        // columns.
                        newRow.SetObjectAtIndex(rowObj, objId);
                    }
                    else
                    {
                        newRow.SetObjectAtIndex(null, objId);
                    }

                    objId++;
                }

                //reposition all object
                newRow.RepositionObjects();
                rowInfos[rid].row = newRow;

                rid++;
            }
        }

        // Also runs when nothing was saved, putting rows already in slots back at rest.
        for (int i=0;i<rowInfos.Length;i++)
        {
            if (rowInfos[i].HasRow())
            {
                rowInfos[i].row.transform.position = rowInfos[i].position;
            }
        }

    }

    /// <summary>
    /// Kiểm tra còn bao nhiêu gạch trong màn chơi
    /// </summary>
    /// <returns></returns>
    public bool HasAnyBrickLeft()
    {
        for(int i = 0; i < rowInfos.Length; i++)
        {
            if (rowInfos[i].HasRow() && rowInfos[i].row.HasAnyBrick()) return true;
        }
        return false;
    }

    #endregion
}
