/*
 * A pooled brick sits in a row and loses points when balls hit it. It shows the remaining count as
 * text, recolors itself from that count and plays a bounce animation. When the count reaches zero
 * it is recycled and spawns a break effect. On recycling it frees its row slot and, if it carries
 * a bomb type, shows a bomb and asks the row manager to destroy bricks around its index. OnInit
 * caches the sprite renderer, text and animator, so it must run before SetInfo or the point and
 * color methods.
 */
using TMPro;
using UnityEngine;

public class Gameplay_Brick : Gameplay_PoolObject, BallInteractionObject, RowObject
{
    private SpriteRenderer sr;
    private Transform rootObj;
    private TextMeshPro textMesh;
    private int point;
    private int basePoint;
    private Gameplay_Row row;
    private Animator anim;
    private int showPoint;
    private int colorIndex;

    [SerializeField] private float lerpValue;
    [SerializeField] private PoolObject brickType;
    [SerializeField] private SquareBrickBombType bombType;
    [SerializeField] private SpriteRenderer bombSr;

    public bool isSolid => true;
    public PoolObject GetPoolType => brickType;
    public SquareBrickBombType GetBombType => bombType;
    public int CurrentPoint => point;
    public int BasePoint => basePoint;
    public int ColorIndex => colorIndex;

    /// <summary>
    /// Children are found by index: child 0 is the visual root, its child 0 is the sprite and its
    /// child 2 is the text.
    /// </summary>
    protected override void OnInit()
    {
        rootObj = transform.GetChild(0);
        sr = rootObj.GetChild(0).GetComponent<SpriteRenderer>();
        textMesh = rootObj.GetChild(2).GetComponent<TextMeshPro>();
        anim = GetComponent<Animator>();
    }

    public void SetInfo(int colorIndex, int point, int basePoint, Gameplay_Row row)
    {
        this.row = row;
        transform.SetParent(row.transform);
        // The label is written from the argument before the fields are stored, so it shows the new
        // value at once.
        UpdatePoint(point);
        this.point = point;
        this.basePoint = basePoint;
        this.colorIndex = colorIndex;
    }

    public void SetColor(Color color)
    {
        sr.color = color;
    }

    public void SetBombType(SquareBrickBombType bombType, Sprite spr)
    {
        this.bombType = bombType;
        // A brick without a bomb overlay still records the bomb type, so the blast on recycle
        // still happens.
        if(bombSr == null)
        {
            return;
        }
        if (spr == null)
        {
            bombSr.gameObject.SetActiveSelf(false);
        }
        else
        {
            bombSr.gameObject.SetActiveSelf(true);
            bombSr.sprite = spr;
        }
    }

    public void SetLocalPosition(Vector3 localPos)
    {
        transform.localPosition = localPos;
    }

    public void UpdatePoint(int score)
    {
        textMesh.text = score + "";
    }

    public void DoInteract(Gameplay_Ball ball)
    {
        ReducePoint(ball.point);
        GameplayManager.Instance.SoundEffect.PlayEffect_BrickBounce();
    }

    public void ReducePoint(int reducePoint = 1)
    {
        enabled = true;
        // For example, 3 points hit by a ball worth 1 leaves 2, so the label shows 2 and the color
        // changes. A brick at 1 hit for 2 drops to -1, which also counts as broken.
        point -= reducePoint;
        if (point <= 0)
        {
            RecycleObject();
            GameplayManager.Instance.Pool.GetPoolObject<Gameplay_BrickBreakEffect>(PoolObject.Effect_BrickBreak).Spawn(transform.position);
        }
        else
        {
            Vibrate();
            UpdatePoint(point);
            UpdateColor();
        }
    }

    protected override void OnRecycleObject()
    {
        if (row != null)
        {
            GameplayManager.Instance.AddScoreStack();
            // The index is read before EmptyObject runs, so DestroyBrickWithBomb gets this brick's
            // own place in the row.
            int index = row.GetIndexOf(this);
            row.EmptyObject(this);

            if (bombType != SquareBrickBombType.NONE)
            {
                GameplayManager.Instance.Pool.GetPoolObject<Gameplay_Bomb>(PoolObject.Bomb).ShowBomb(transform.position, bombType);
                GameplayManager.Instance.SoundEffect.PlayEffect_BombBlast();
                GameplayManager.Instance.RowManage.DestroyBrickWithBomb(bombType, row, index);
            }
        }
    }

    private void Vibrate()
    {
        anim.Play(AnimationKey.BOUNCE);
    }

    private void UpdateColor()
    {
        // The color is picked from the remaining points, so it follows the count down after each
        // hit.
        sr.color = GameplayManager.Instance.ObjectSpawner.GetColorBasedOnScore(point);
    }
}
