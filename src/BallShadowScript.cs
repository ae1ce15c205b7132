/*
 * Each LateUpdate copies the ball's x and z onto the shadow and keeps the shadow's own height. It
 * does nothing while there is no ball.
 */
using UnityEngine;

/// <summary>
/// 篮球的影子：每帧停在篮球正下方的地面上，随篮球在场上移动。
/// </summary>
public class BallShadowScript : MonoBehaviour
{
    void LateUpdate()
    {
        GameObject ball = PVPManager.GetInstance().Ball;
        if (ball == null)
        {
            return;
        }
        // 只跟随水平位置，高度保持在地面上
        transform.position = new Vector3(ball.transform.position.x, transform.position.y, ball.transform.position.z);
    }
}
