/*
 * A pooled, non-solid row item applies an effect to a ball on contact, chosen by the pool type set
 * in SetInfo. Ball_Plus adds a ball and recycles itself immediately. Most other types only set
 * markAsRecycle, exposed through MarkAsRecycle, and leave removal to whatever reads it. Beam types
 * pass the item's row index and the ball's point value to the row manager as laser damage.
 * affectedBalls keeps copy and bounce effects to one use per original ball, and OnResetObject
 * clears that list and the flag when the object is reused. OnInit creates the list and caches
 * components, so it must run before interaction.
 */
using System.Collections.Generic;
using UnityEngine;

public class Gameplay_Item : Gameplay_PoolObject, BallInteractionObject, RowObject
{
    private SpriteRenderer sr;
    private PoolObject type;
    private Gameplay_Row row;
    private Animator anim;
    private List<Gameplay_Ball> affectedBalls;
    private bool markAsRecycle;

    public bool MarkAsRecycle => markAsRecycle;
    /// <summary>
    /// Brick reports true here, while items report false.
    /// </summary>
    public bool isSolid => false;
    public PoolObject GetPoolType => type;
    /// <summary>
    /// Items carry no point value.
    /// </summary>
    public int GetPoint => 0;

    public void DoInteract(Gameplay_Ball ball)
    {
        anim.Play(AnimationKey.BOUNCE);
        switch (type)
        {
            case PoolObject.Item_Ball_Plus:
                GameplayManager.Instance.IncreaseABall();
                RecycleObject();
                GameplayManager.Instance.Pool.GetPoolObject<Gameplay_PlusBallEffect>(PoolObject.Effect_Ball_Plus).Spawn(transform.position);
                GameplayManager.Instance.SoundEffect.PlayEffect_ItemBallPlus();
                break;
            case PoolObject.Item_Ball_Copy:
                // Clones are skipped, and each original ball is cloned at most once by this item,
                // even if it touches it repeatedly. AddWaitBall is called once for each clone
                // made.
                if (ball.IsClone == false && !affectedBalls.Contains(ball))
                {
                    GameplayManager.Instance.Pool.GetPoolObject<Gameplay_Ball>(PoolObject.Ball).CloneBall(ball);
                    affectedBalls.Add(ball);
                    GameplayManager.Instance.ObjectSpawner.AddWaitBall();
                }
                markAsRecycle = true;
                break;
            case PoolObject.Item_Beam_1:
                markAsRecycle = true;
                GameplayManager.Instance.Pool.GetPoolObject<Gameplay_Laser>(PoolObject.Laser).ShowLaser(transform.position, LaserMode.HORIZONTAL);
                // The row index tells the row manager where the horizontal beam starts, and the
                // ball's point value sets how much each brick hit loses.
                GameplayManager.Instance.RowManage.ReduceBrickPointWithLaser(LaserMode.HORIZONTAL, row, row.GetIndexOf(this), ball.point);
                GameplayManager.Instance.SoundEffect.PlayEffect_Laser();
                break;
            case PoolObject.Item_Beam_2:
                markAsRecycle = true;
                GameplayManager.Instance.Pool.GetPoolObject<Gameplay_Laser>(PoolObject.Laser).ShowLaser(transform.position, LaserMode.VERTICAL);
                GameplayManager.Instance.RowManage.ReduceBrickPointWithLaser(LaserMode.VERTICAL, row, row.GetIndexOf(this), ball.point);
                GameplayManager.Instance.SoundEffect.PlayEffect_Laser();
                break;
            case PoolObject.Item_Beam_3:
                markAsRecycle = true;
                GameplayManager.Instance.Pool.GetPoolObject<Gameplay_Laser>(PoolObject.Laser).ShowLaser(transform.position, LaserMode.BOTH);
                GameplayManager.Instance.RowManage.ReduceBrickPointWithLaser(LaserMode.BOTH, row, row.GetIndexOf(this), ball.point);
                GameplayManager.Instance.SoundEffect.PlayEffect_Laser();
                break;
            case PoolObject.Item_Ball_Bounce:
                if (ball.IsClone == false && !affectedBalls.Contains(ball))
                {
                    GameplayManager.Instance.ObjectSpawner.MarkBallAsBounce(ball);
                    affectedBalls.Add(ball);
                }
                markAsRecycle = true;
                break;
            case PoolObject.Item_Ball_Dead:
                // The wait-ball count is lowered before the ball is recycled, so the lost ball is
                // no longer counted.
                GameplayManager.Instance.ObjectSpawner.ReduceWaitBall();
                ball.RecycleObject();
                markAsRecycle = true;
                GameplayManager.Instance.SoundEffect.PlayEffect_ItemBallPlus();
                break;
            case PoolObject.Item_Ball_Jump:
                // The direction always points upward, with a sideways part from -1 to 1. After
                // normalizing, x = 1 gives about (0.707, 0.707), which is at most 45 degrees off
                // vertical.
                Vector3 direction = Vector3.zero;
                direction.y = 1;
                direction.x = Random.Range(-1f, 1f);
                direction.Normalize();
                ball.ChangeDirection(direction);
                markAsRecycle = true;
                break;
            case PoolObject.Item_Ball_Random:
                // This is the integer overload, so the upper bound is excluded and the angle is a
                // whole number from -90 to 89.
                ball.ChangeDirectionWithAngle(Random.Range(-90, 90));
                markAsRecycle = true;
                break;
            // Any other pool type only plays the bounce animation.
            default:
                break;
        }
    }

    protected override void OnResetObject()
    {
        affectedBalls.Clear();
        markAsRecycle = false;
    }

    protected override void OnInit()
    {
        affectedBalls = new List<Gameplay_Ball>();
        sr = transform.GetChild(0).GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();
    }


    public void SetLocalPosition(Vector3 position)
    {
        transform.localPosition = position;
    }

    protected override void OnRecycleObject()
    {
        // Row is null until SetInfo assigns one, so an item that was never placed skips clearing a
        // slot.
        if (row != null)
        {
            row.EmptyObject(this);
        }
    }

    public void SetInfo(PoolObject type, Sprite sprite, Gameplay_Row row)
    {
        sr.sprite = sprite;
        this.type = type;
        this.row = row;
        transform.SetParent(row.transform);
    }
}
