/*
 * Wall that a ball interacts with. If the signed angle between the ball's velocity and the wall
 * normal lies strictly between minAngle and maxAngle, the ball is sent in the fixed redirect
 * direction.
 */
using MyBox;
using TMPro;
using UnityEngine;

public class Gameplay_Wall : MonoBehaviour, BallInteractionObject
{
    [SerializeField]
    private Vector3 normal;
    [SerializeField]
    private float   minAngle;
    [SerializeField]
    private float   maxAngle;
    [SerializeField]
    private Vector3 redirectV3;

    private void Start()
    {
        redirectV3.Normalize();
    }

    public void DoInteract (Gameplay_Ball ball)
    {
        Vector3     ballV3  =   ball.GetComponent<Rigidbody2D>().velocity;
        float       angle   =   Vector3.Angle (ballV3, normal);
        
        // Downward motion makes the angle negative. For example, 30° while falling becomes -30,
        // and if that is in range, the redirect's y is mirrored.
        if (ballV3.y < 0)
        {
            angle *=    -1;
        }
            

        if (angle < maxAngle && angle > minAngle )
        {
            Vector3     redirectV3Temp =   redirectV3;

            if (angle < 0)
                redirectV3Temp.y =  -redirectV3Temp.y;

            ball.ChangeDirection(redirectV3Temp);
        }
    }
}
