/*
 * A pooled row holding nine slots of row objects such as bricks and items. It lays the slots out
 * horizontally and finds objects by reference. It can recycle flagged items, all items, or
 * everything, spawning break effects for bricks. It applies point reductions to every brick in the
 * row or to one slot. Recycling the row itself only nulls its slots.
 */
using MyBox;
using TMPro;
using UnityEngine;

public class Gameplay_Row : Gameplay_PoolObject
{
    public int level;

    private RowObject[] objects;
    public RowObject[] Objects
    {
        get
        {
            return objects;
        }
    }

    protected override void OnInit ()
    {
        // Nine fixed slots. The per-slot methods ignore negative indexes, but any index above 8
        // throws.
        objects =   new RowObject[9];
    }

    public override void Spawn (Vector3 position)
    {
        transform.position = position;
    }

    protected override void OnRecycleObject ()
    {
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i] =   null;
        }
    }

    public void SetObjectAtIndex(RowObject obj, int index)
    {
        objects[index] =   obj;
    }

    public void EmptyObject (RowObject obj)
    {
        for (int i = 0; i < objects.Length; i++)
        {
            if (ReferenceEquals (objects[i], obj))
            {
                objects[i]  =   null; break;
            }
        }
    }

    public bool HasAnyBrick()
    {
        for (int i = 0; i < objects.Length; i++)
        {
            // check null
            if (objects[i] == null) continue;
            // Only solid objects count as bricks here; empty slots are skipped.
            if (objects[i].isSolid) return true;
        }
        return false;
    }

    /// <summary>
    /// Places the slots left to right, gap apart. Example: with gap 1 the start is -(8 × 0.5) - 0 =
    /// -4, giving x from -4 to 4; with gap 1.1 the start is -4 - 0.4 = -4.4, so slot 4 still lands
    /// at 0. Empty slots still advance x, so each object's x depends only on its index.
    /// </summary>
    public void RepositionObjects ()
    {
        Vector3 localPos =   new Vector3 (0, 0, 0);
        float   gap =   SingletonMono<GameplayManager>.Instance.RowManage.rowSpacing.x;

        // for x position
        localPos.x = -(objects.Length - 1) * 0.5f - (gap - 1) *4;

        for (int i = 0; i < objects.Length; i++)
        {
            // only update objects !null
            if (objects[i] != null)
                objects[i].SetLocalPosition (localPos);

            localPos.x += gap;
        }
    }

    /// <summary>
    /// Recycles only items flagged MarkAsRecycle; other objects are left alone.
    /// </summary>
    public void ClearUsedItem ()
    {
        for (int i = 0; i < objects.Length; i++)
        {
            if (objects[i] != null)
            {
                var item = objects[i] as Gameplay_Item;

                if (item != null && item.MarkAsRecycle) item.RecycleObject();
            }
        }
    }

    public void ClearAllItems ()
    {
        for (int i = 0; i < objects.Length; i++)
        {
            if (objects[i] != null && objects[i] is Gameplay_Item)
                (objects[i] as Gameplay_Item).RecycleObject();
        }
    }

    /// <summary>
    /// Each brick gets a break effect spawned at its world position before it is recycled, and
    /// every slot is nulled afterwards.
    /// </summary>
    public void ClearAll ()
    {
        for (int i = 0; i < objects.Length; i++)
        {
            if (objects[i] != null)
            {
                if (objects[i] is Gameplay_Brick)
                {
                    var pos = (objects[i] as Gameplay_Brick).transform.position;
                    SingletonMono<GameplayManager>.Instance.Pool.GetPoolObject<Gameplay_BrickBreakEffect>(PoolObject.Effect_BrickBreak).Spawn(pos);
                }

                (objects[i] as Gameplay_PoolObject).RecycleObject();
            }
            
            objects[i] =   null;
        }
    }

    /// <summary>
    /// Matches by reference and returns -1 when the object is absent; the per-slot methods below
    /// treat -1 as a no-op.
    /// </summary>
    public int GetIndexOf(RowObject obj)
    {
        for (int i = 0; i < objects.Length; i++)
        {
            if (objects[i] != null && ReferenceEquals (obj, objects[i]))
                return i;
        }

        return -1;
    }

    /// <summary>
    /// Non-brick slots are skipped; the reduction is applied once to each brick in this row.
    /// </summary>
    public void ReduceBrickPointInAllRow (int reducePoint)
    {
        for (int i = 0; i < objects.Length; i++)
        {
            if (objects[i] != null)
            {
                Gameplay_Brick brick =   objects[i] as Gameplay_Brick;

                if (brick != null) brick.ReducePoint (reducePoint);
            }
        }
    }

    public void CheckReduceBrickPointInPosition (int index, int reducePoint)
    {
        if (index < 0) return;
        if (objects[index] == null) return;

        Gameplay_Brick brick =   objects[index] as Gameplay_Brick;

        if (brick != null) brick.ReducePoint (reducePoint);
    }

    /// <summary>
    /// A brick is cleared by reducing it by its full current point value, not by recycling it
    /// directly.
    /// </summary>
    public void ClearBrickInPosition(int index)
    {
        if (index < 0) return;
        if (objects[index] == null) return;

        Gameplay_Brick brick = objects[index] as Gameplay_Brick;

        if (brick != null) brick.ReducePoint(brick.CurrentPoint);
    }
}
