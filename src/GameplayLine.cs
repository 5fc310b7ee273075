/*
 * Turns mouse drags into an aim preview and a shot while the game waits for player action. A press
 * between the restrict-shot line and the top limit starts a drag. While the button is held, the
 * direction from the head ball is clamped to a minimum angle and previewed with pooled sample
 * balls, up to the first hit and a fixed count past the bounce. Releasing above the restrict line
 * calls root.Shoot with the last clamped direction. ClearGame disables the component, which stops
 * Update; StartGame and LoadState enable it again.
 */
using MyBox;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class GameplayLine : GameplayManagerBase
{
    [SerializeField]
    private Camera      gameplayCam;
    // utils
    private bool        isDragging;
    // BOUNDARY
    [SerializeField]
    private Transform   lineLimitTop;
    [SerializeField]
    private Transform   lineClampBottom;
    [SerializeField]
    private Transform   lineRestrictShotBottom;
    /// <summary>
    /// Smallest allowed angle, in degrees, between the shot direction and the horizontal; ClampLine
    /// enforces it.
    /// </summary>
    [SerializeField]
    private float       minAngle;

    [SerializeField]
    private GameObject  bounceBall;
    /// <summary>
    /// World distance between consecutive preview balls.
    /// </summary>
    [SerializeField]
    private float       directionBallDistance;
    [SerializeField]
    private float       ballRadius;
    [SerializeField]
    private LayerMask   ballCollisionLayer;
    [SerializeField]
    private int         ballCountAfterBounce;

    /// <summary>
    /// Lowest y at which a press can start aiming and a release can still shoot.
    /// </summary>
    private float Min
    {
        get
        {
            return lineRestrictShotBottom.position.y;
        }
    }

    private float Clamp
    {
        get
        {
            return lineClampBottom.position.y;
        }
    }

    private float Max
    {
        get
        {
            return lineLimitTop.position.y;
        }
    }

    private List<Gameplay_SampleBall>   sampleBalls;
    private List<Vector3>               samplePositions;

    /// <summary>
    /// Grows at twice real time. Its fractional part is the shared lerp phase, so each preview ball
    /// slides one spacing step every half second.
    /// </summary>
    private float   time;

    protected override void OnInit()
    {
        sampleBalls     =   new List<Gameplay_SampleBall> ();
        samplePositions =   new List<Vector3> ();
    }

    public override void ClearGame()
    {
        enabled =   false;
    }

    public override void StartGame()
    {
        enabled =   true;
    }

    /// <summary>
    /// Last pointer point and clamped direction, kept across frames. On the release frame
    /// GetMouseButton is false, so the shoot check reuses the values from the last held frame.
    /// </summary>
    Vector3     pos;
    Vector3     dir;

    private void Update()
    {
        time += 2 * Time.deltaTime;

        // All aiming input is ignored outside WAITING_FOR_ACTION.
        if (root.Status.State ==   GameState.WAITING_FOR_ACTION)
        {
            if (Input.GetMouseButtonDown(0))
            {
                pos =   gameplayCam.ScreenToWorldPoint (Input.mousePosition); 
                pos.z =   0;

                if (AcceptAimPosition (pos))
                {
                    isDragging  =   true;

                    // just 1s to clear tutorial
                    root.ClearTutorial();
                }
                    
            }

            // A point below the restrict line only hides the preview; the drag stays alive, so the
            // player can move back up.
            if (isDragging && Input.GetMouseButton (0))
            {
                pos =   gameplayCam.ScreenToWorldPoint(Input.mousePosition);
                pos.z =   0;

                if (AcceptShootPosition(pos))
                {
                    dir = ClampLine(pos);

                    ShowLine(dir);
                }
                else
                {
                    ClearLine();
                }
            }

            if (isDragging && Input.GetMouseButtonUp (0))
            {
                // The shot is dropped if the last held point was below the restrict line. In that
                // case dir still holds the last accepted direction.
                if (AcceptShootPosition (pos))
                {
                    root.Shoot (dir);
                }

                isDragging  =   false;
            }
        }
    }

    /// <summary>
    /// Returns a unit direction from the head ball toward the pointer, measured against the nearer
    /// horizontal axis. If that angle is below minAngle, the direction is replaced by the one
    /// exactly minAngle above horizontal on the same side. Example: with minAngle 10 and an almost
    /// flat rightward drag, the result is (1, tan 10° ≈ 0.176), normalised to about (0.985, 0.174).
    /// Vector3.Angle is unsigned, so a shallow downward direction is also lifted to this upward
    /// minimum.
    /// </summary>
    private Vector3 ClampLine (Vector3 position)
    {
        Vector3 from    =    (root.ObjectSpawner.headBall).transform.position;
        Vector3 lineV3  =   (position- from).normalized;

        float angle =   0;

        if (lineV3.x > 0)
            angle = Vector3.Angle (lineV3, Vector3.right);
        else
            angle = Vector3.Angle(lineV3, Vector3.left);

        if (angle < minAngle)
        {
            if (lineV3.x > 0)
            {
                lineV3.x = 1; lineV3.y = Mathf.Tan (minAngle * Mathf.Deg2Rad);
            }
                
            else
            {
                lineV3.x = -1; lineV3.y = Mathf.Tan(minAngle * Mathf.Deg2Rad);
            }
                
            lineV3.Normalize();
        }

        return lineV3;
    }

    private bool AcceptAimPosition (Vector3 position)
    {
        // Both bounds are strict, so a press exactly on either line does not start a drag.
        return position.y > Min && position.y < Max;
    }

    /// <summary>
    /// Only the lower restrict line is checked, so points above Max are still accepted during a
    /// drag.
    /// </summary>
    private bool AcceptShootPosition (Vector3 position)
    {
        if (position.y < lineRestrictShotBottom.position.y) return false;

        return true;
    }

    /// <summary>
    /// Rebuilds the preview on every call. It first recycles all sample balls, then casts a circle
    /// of ballRadius from the head ball along dir. On a hit, the bounce marker moves to the hit
    /// centroid. Balls are then spaced directionBallDistance apart up to the hit, and
    /// ballCountAfterBounce more are placed along the reflected direction. Each ball gets its
    /// segment's start and end and is placed at the shared phase.
    /// </summary>
    public void ShowLine (Vector3 dir)
    {
        ClearLine();

        sampleBalls.Clear();
        samplePositions.Clear();

        Vector3     currentPos  =   root.ObjectSpawner.headBall.transform.position;

        currentPos.z    =   0;
        Vector3     testDir =   dir;
        Vector3     tempPos;

        // Keeps only the fractional part of time as the lerp factor in [0, 1); for example, 7.35
        // becomes 0.35.
        float       realTime   =   time;
                    realTime   -= (int)realTime;
        Gameplay_SampleBall.sample_time  =   realTime;

        // raycast 1
        RaycastHit2D    hit =   Physics2D.CircleCast (currentPos, ballRadius, testDir, Mathf.Infinity, ballCollisionLayer, 0f);

        if (hit.collider != null)
        {
            bounceBall.SetActiveSelf(true);
            bounceBall.transform.position   =   hit.centroid;

            // sample 1
            testDir     =   hit.centroid - (Vector2)currentPos;

            // Truncates to whole steps: a distance of 2.3 with spacing 0.5 gives 4 balls. The loop
            // adds count + 1 positions, so ball i lerps from position i to position i + 1, and the
            // last end point lies at or before the hit centroid.
            var count   =   (int)(testDir.magnitude / directionBallDistance);

            testDir.Normalize();

            tempPos     =   currentPos;

            Gameplay_SampleBall  sampleBall;

            for (int i = count; i > 0 ; i--)
            {
                sampleBall  =   root.Pool.GetPoolObject<Gameplay_SampleBall> (PoolObject.Sample_Ball);

                samplePositions.Add (tempPos);

                tempPos     +=  directionBallDistance * testDir;

                sampleBalls.Add(sampleBall);
            }

            samplePositions.Add (tempPos);

            // value laster interval
            for (int i = 0; i < sampleBalls.Count; i++)
            {
                sampleBalls[i].SetLerpVector (samplePositions[i], samplePositions[i + 1]);
                sampleBalls[i].UpdateInterval();
            }

            // sample after bounce  

            sampleBalls.Clear();
            samplePositions.Clear();

            // get dir after bounce
            testDir =   Vector2.Reflect (testDir, hit.normal);

            // The after-bounce set starts at the hit centroid and uses a fixed count, whatever the
            // reflected path would strike. The lists above were cleared only for indexing, so
            // balls from the first segment stay where they were placed.
            count   =   ballCountAfterBounce;
            tempPos =   hit.centroid;

            for (int i = count; i > 0; i--)
            {
                sampleBall = root.Pool.GetPoolObject<Gameplay_SampleBall>(PoolObject.Sample_Ball);

                samplePositions.Add(tempPos);

                tempPos += directionBallDistance * testDir;

                sampleBalls.Add(sampleBall);
            }

            samplePositions.Add(tempPos);

            // value later interval
            for (int i = 0; i < sampleBalls.Count; i++)
            {
                sampleBalls[i].SetLerpVector(samplePositions[i], samplePositions[i + 1]);
                sampleBalls[i].UpdateInterval();
            }
        }
        else
        {
            bounceBall.SetActiveSelf(false);
        }        
    }


    /// <summary>
    /// Returns every sample ball to the pool and hides the bounce marker. It runs before each
    /// rebuild and whenever the pointer drops below the restrict line.
    /// </summary>
    public void ClearLine()
    {
        root.Pool.ClearPool(PoolObject.Sample_Ball);

        bounceBall.SetActiveSelf(false);
    }

    public override void LoadState()
    {
        enabled = true;
    }
}
