using UnityEngine;
using OBREVAN.AsteroidShooter;

public class AsteroidCollider : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        int rw = PlayerController.Instance.RewardLevel;

        if (other.gameObject.CompareTag("Player") && rw >= 7)
        {
            GameManager.Instance.ActivateLoseScreen();
            return;
        }

        if (other.gameObject.CompareTag("Missile") && rw >= 8)
        {
            Destroy(other.transform.parent.gameObject);

            if (rw >= 9)
            {
                float _size = GetComponent<AsteroidMover>().size;
                if (_size > 1.5f)
                {
                    AsteroidManager.Instance.SpawnNewAsteroids(true, transform, _size);
                }

                if (rw >= 10)
                {
                    AsteroidManager.Instance.CheckRemaining(true);
                }
            }
            Destroy(gameObject);
        }
    }
}
