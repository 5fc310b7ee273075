/*
 * A pooled ball that stays inert (collider and physics off) until StartBall or FlyFree turns them
 * on; it then passes each trigger or collision with a BallInteractionObject to that object.
 * FlyReturnHome turns physics off again, and Update glides the ball toward a target each frame,
 * recycling it on arrival. CloneBall makes this ball a tinted copy that takes another ball's point
 * value and a slightly rotated velocity. OnResetObject brings a reused ball back to a non-clone,
 * normal-sprite, non-simulated state.
 */
using static EUtils;

using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Gameplay_Ball : Gameplay_PoolObject {

    /// <summary>
    /// Shared by every ball and read by the IsBounce setter, so both sprites must be assigned
    /// before any ball is reset.
    /// </summary>
    public static Sprite spr_bounce;
    public static Sprite spr_normal;
    
    public int point;
    public Color color_clone;
	
	private Transform tf;
	private Rigidbody2D rigid;
    private TrailRenderer trail;
    private Collider2D col;

    private Vector3 homeTarget;
    private SpriteRenderer sr;

    private bool isComingHome;
    private float homeFlySpeed;
    private bool isClone;
    public bool IsClone { get { return isClone; } }

    private bool isBounce;
    public bool IsBounce {
        get { return isBounce; }
        set {
            isBounce = value;
            sr.sprite = value ? spr_bounce : spr_normal;
        }
    }

    protected override void OnInit() {
		tf = transform;
		rigid = GetComponent<Rigidbody2D> ();
        trail = tf.GetChild(1).GetComponent<TrailRenderer>();
        col = GetComponent<Collider2D>();
        // Depends on child order: child 0 holds the sprite and child 1 holds the trail.
        sr = tf.GetChild(0).GetComponent<SpriteRenderer>();
    }

    protected override void OnResetObject()
    {
        isComingHome = false;
        col.enabled = false;
        rigid.simulated = false;
        isClone = false;
        sr.color = Color.white;
        // Goes through the property, not the field, so the sprite is switched back to spr_normal
        // as well.
        IsBounce = false;
        trail.Clear();
    }

    public override void Spawn(Vector3 position)
    {
        tf.position = position;
    }

    public void CloneBall(Gameplay_Ball ball)
    {
        sr.color = color_clone;
        point = ball.point;
        isClone = true;
        Vector3 dir = ball.rigid.velocity;
        // Turns the copied velocity by a random angle between -5 and 5 degrees about z, so the
        // clone slowly drifts away from the source ball's path.
        dir = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-5f, 5f)) * dir;
        rigid.velocity = dir;
        Vector3 newPosition = ball.tf.position;
        // Z is forced to 0 so the clone stays on the 2D plane.
        newPosition.z = 0f;
        tf.position = newPosition;
    }

    public void SetSprite(Sprite spr)
    {
        sr.sprite = spr;
    }

    /// <summary>
    /// Updates the direction of the ball, keeping its current speed.
    /// </summary>
    /// <param name="direction">A normalized vector containing the new direction for the ball</param>
	public void ChangeDirection(Vector3 direction)
	{
		// The speed is kept and only the heading changes. For example, speed 5 and direction
		// (0,1,0) give velocity (0,5,0). A direction that is not unit length scales the speed.
		Vector3 dir = direction * rigid.velocity.magnitude;
		this.rigid.velocity = dir;
	}

    public void ChangeDirectionWithAngle(float angle)
    {
        Vector3 dir = rigid.velocity;
        dir = Quaternion.Euler(0, 0, angle) * dir;
        this.rigid.velocity = dir;
    }

    public void FlyFree(Vector3 force)
    {
        StartBall();
        // StartBall has just zeroed the velocity, so the launch comes only from this force.
        rigid.AddForce(force);
    }

    public void FlyReturnHome(Vector3 target, float speed)
    {
        StopBall();
        isComingHome = true;
        homeTarget = target;
        homeFlySpeed = speed;
    }

    public void StartBall()
    {
        col.enabled = true;
        rigid.simulated = true;
        rigid.velocity = Vector2.zero;
    }

    public void StopBall()
    {
        col.enabled = false;
        rigid.simulated = false;
        rigid.velocity = Vector2.zero;
    }

    private void Update()
    {
        if (!isComingHome)
            return;

        var pos = tf.position;
        // MoveTowards never overshoots, so the ball ends exactly on the target.
        pos = Vector3.MoveTowards(pos, homeTarget, homeFlySpeed * Time.deltaTime);
        tf.position = pos;
        // Within 0.1 units the ball counts as home and goes back to the pool.
        if (Vector3.Distance(pos, homeTarget) < 0.1f)
            RecycleObject();
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        var interactObject = col.GetComponent<BallInteractionObject>();
        if (interactObject != null)
            interactObject.DoInteract(this);    
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        var interactObject = col.collider.GetComponent<BallInteractionObject>();
        if (interactObject != null)
            interactObject.DoInteract(this);
    }
}
