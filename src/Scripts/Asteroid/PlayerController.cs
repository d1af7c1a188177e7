/*
 * Turns and moves the asteroid ship each frame from horizontalInput and verticalInput, and copies
 * missilePrefab at its position and rotation when Space goes down. Awake keeps the first instance
 * in Instance and records the start position that ResetPlayer restores, and Reward raises
 * RewardLevel when given true.
 */
using UnityEngine;

namespace OBREVAN.AsteroidShooter
{
    public class PlayerController : MonoBehaviour
    {
        public static PlayerController Instance { get; private set; }
        public GameObject missilePrefab;
        public float turnSpeed = 180;
        public float moveSpeed = 5;
        public int RewardLevel;

        [Header("Debug")]
        public float horizontalInput;
        public float verticalInput;
        Vector3 startPosition;

        void Awake()
        {
            // A second controller removes only its own component; its GameObject stays.
            if (Instance != null && Instance != this)
            {
                Destroy(this);
                return;
            }
            else
            {
                Instance = this;
            }

            startPosition = transform.position;
        }

        void Update()
        {
            // The minus makes positive input turn clockwise: 1 held for a 1/60 s frame turns -3
            // degrees.
            transform.Rotate(0, 0, -horizontalInput * turnSpeed * Time.deltaTime);
            // Translate moves along the ship's own up, so forward follows its facing.
            transform.Translate(Vector3.up * verticalInput * moveSpeed * Time.deltaTime);

            if (Input.GetKeyDown(KeyCode.Space))
            {
                Instantiate(missilePrefab, transform.position, transform.rotation);
            }
        }

        public void ResetPlayer()
        {
            transform.position = startPosition;
            transform.rotation = Quaternion.identity;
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
