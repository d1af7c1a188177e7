/*
 * Handles an asteroid's trigger contacts, with each reaction gated by the player's RewardLevel.
 * From 7, touching the player shows the lose screen. From 8, a missile hit destroys the missile's
 * parent and this asteroid. From 9, large asteroids split, and from 10 the remaining count is
 * rechecked.
 */
using UnityEngine;
using OBREVAN.AsteroidShooter;

public class AsteroidCollider : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        int rewardLevel = PlayerController.Instance.RewardLevel;

        if (other.gameObject.CompareTag("Player") && rewardLevel >= 7)
        {
            GameManager.Instance.ActivateLoseScreen();
            return;
        }

        if (other.gameObject.CompareTag("Missile") && rewardLevel >= 8)
        {
            Destroy(other.transform.parent.gameObject);

            if (rewardLevel >= 9)
            {
                float size = GetComponent<AsteroidMover>().size;
                // The split happens only above 1.5, so a size-2 asteroid splits into two size-1
                // fragments and a size-1 asteroid just disappears.
                if (size > 1.5f)
                {
                    AsteroidManager.Instance.SpawnNewAsteroids(true, transform, size);
                }

                if (rewardLevel >= 10)
                {
                    // True is passed because this asteroid's own Destroy takes effect only at the
                    // end of the frame, so it still counts as a child here.
                    AsteroidManager.Instance.CheckRemaining(true);
                }
            }
            Destroy(gameObject);
        }
    }
}
