/*
 * Drives the brick-breaker paddle and its ball together. Each Update eases the paddle toward a
 * target x, keeps the ball resting on it until launch, then moves the ball. The ball bounces off
 * the camera's view edges, the paddle and the first brick it runs into, and damages that brick.
 * Falling below the paddle, or no bricks remaining, puts the ball back and opens GameManager's
 * lose or win screen. Bricks are the children of BrickFormationCreator.Instance.
 */
using QUABETO.Basics;
using UnityEngine;

namespace OBREVAN.BrickBreaker
{
    public class PlayerController : MonoBehaviour
    {
        public Transform ball;
        public float speed = 15;
        public float ballSpeed = 8;
        public float borderX = 10;
        public float LerpSpeed = 10;
        public bool demoMode;
        public int RewardLevel;

        /// <summary>
        /// The target accumulates input across frames; the paddle only eases toward it.
        /// </summary>
        float targetX;
        bool ballLaunched;
        Vector3 ballDirection;

        void Start()
        {
            GetBall();
        }

        void Update()
        {
            // In demo mode the target is the ball's x. Otherwise holding RightArrow adds 15 / 60 =
            // 0.25 per frame at time scale 1.
            targetX = demoMode ? ball.position.x : targetX + Input.GetAxis("Horizontal") * speed * Time.deltaTime;
            // The target is kept within -10 to 10.
            targetX = Mathf.Clamp(targetX, -borderX, borderX);

            Vector3 position = transform.position;
            // The paddle covers LerpSpeed × deltaTime of the remaining gap, 10/60 ≈ 0.17 per
            // frame. Lerp clamps this to 1 for long frames.
            position.x = Mathf.Lerp(position.x, targetX, LerpSpeed * Time.deltaTime);
            transform.position = position;

            if (!ballLaunched)
            {
                // Called every frame before launch so the ball follows the paddle.
                GetBall();
                if (demoMode || Input.GetKeyDown(KeyCode.Space))
                {
                    LaunchBall();
                }
            }
            else
            {
                MoveBall();
            }
        }

        // The ball sits on top of the paddle until it is launched
        public void GetBall()
        {
            ballLaunched = false;
            // Half the paddle's height plus half the ball's puts the ball just on top.
            ball.position = transform.position + Vector3.up * ((transform.lossyScale.y + ball.lossyScale.y) / 2);
        }

        public void DemoReleaseBall()
        {
            GetBall();
            LaunchBall();
        }

        void LaunchBall()
        {
            // Straight up, turned by a random angle within 45 degrees either way.
            ballDirection = Quaternion.Euler(0, 0, Random.Range(-45f, 45f)) * Vector3.up;
            ballLaunched = true;
        }

        void MoveBall()
        {
            ball.position += ballDirection * ballSpeed * Time.deltaTime;
            Vector3 position = ball.position;
            float radius = ball.lossyScale.x / 2;
            Vector3 lowerLeft = TNBasics.GetSpecificWorldPositionXY(new Vector2(0, 0));
            Vector3 upperRight = TNBasics.GetSpecificWorldPositionXY(new Vector2(1, 1));

            // The flip happens only while the ball is heading outward, so a ball still past the
            // edge on the next frame is not flipped back.
            if ((position.x - radius < lowerLeft.x && ballDirection.x < 0) || (position.x + radius > upperRight.x && ballDirection.x > 0))
            {
                ballDirection.x = -ballDirection.x;
            }
            // The paddle reflects the ball only while it is falling and still above the paddle's
            // centre.
            if ((position.y + radius > upperRight.y && ballDirection.y > 0) || (ballDirection.y < 0 && position.y > transform.position.y && Touches(transform, position, radius)))
            {
                ballDirection.y = -ballDirection.y;
            }

            foreach (Transform brick in BrickFormationCreator.Instance.transform)
            {
                // Only a brick the ball moves into, so it is hit once
                if (Touches(brick, position, radius) && (brick.position.y - position.y) * ballDirection.y > 0)
                {
                    ballDirection.y = -ballDirection.y;
                    // The second argument is false in demo mode.
                    brick.GetComponent<BrickController>().Damage(1, !demoMode);
                    break;
                }
            }

            // The ball is lost one paddle height below the paddle's centre: -6.4 for the paddle at
            // -6 and 0.4 high.
            if (position.y < transform.position.y - transform.lossyScale.y)
            {
                GetBall();
                GameManager.Instance.ActivateLoseScreen();
            }
            else if (BrickFormationCreator.Instance.remaininBricksCount == 0)
            {
                GetBall();
                GameManager.Instance.ActivateWinScreen();
            }
        }

        // A box of its lossyScale around its position
        static bool Touches(Transform box, Vector3 point, float radius)
        {
            // The box's half sizes are grown by the ball's radius, so edge contact counts.
            return Mathf.Abs(point.x - box.position.x) < box.lossyScale.x / 2 + radius && Mathf.Abs(point.y - box.position.y) < box.lossyScale.y / 2 + radius;
        }

        public void Reward(bool isTrue)
        {
            if (isTrue)
            {
                RewardLevel++;
            }
        }
    }
}
