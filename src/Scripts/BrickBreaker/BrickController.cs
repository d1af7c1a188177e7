/*
 * Tracks a brick's hits: each Damage call removes one health whatever damageAmount is, and briefly
 * squashes the brick while health remains. At zero the brick is either destroyed at once or given
 * an explosion, a camera shake and a short slow-motion before it is destroyed. Both destroy paths
 * decrement BrickFormationCreator's remaining count.
 */
using System.Collections;
using UnityEngine;

public class BrickController : MonoBehaviour
{
    public GameObject ExplosionPrefab;
    public int health = 2;
    Vector3 initialScale;

    void Awake()
    {
        initialScale = transform.localScale;
    }

    public void Damage(float damageAmount, bool notSimple)
    {
        health--;

        if(health <= 0)
        {
            if (notSimple)
            {
                DestroyBrick();
            }
            else
            {
                DestroyBrickSimple();
            }
        }
        else
        {
            StartCoroutine(BounceBrick());
        }
    }

    public void DestroyBrick()
    {
        Instantiate(ExplosionPrefab, transform.position, Quaternion.identity);
        StartCoroutine(SlowDownTime());
        GameManager.Instance.Shake(0.2f, true, 0.1f);
    }

    public void DestroyBrickSimple()
    {
        BrickFormationCreator.Instance.remaininBricksCount--;
        Destroy(gameObject);
    }

    IEnumerator SlowDownTime()
    {
        Time.timeScale = 0.1f;
        // A realtime wait is needed because timeScale is 0.1 here; a scaled 0.05 s wait would last
        // 0.5 real seconds.
        yield return new WaitForSecondsRealtime(0.05f);
        Time.timeScale = 1f;
        BrickFormationCreator.Instance.remaininBricksCount--;
        Destroy(gameObject);
    }

    IEnumerator BounceBrick()
    {
        transform.localScale *= 1 - Time.deltaTime * 10;
        yield return new WaitForSecondsRealtime(0.1f);
        transform.localScale = initialScale;        
    }
}
