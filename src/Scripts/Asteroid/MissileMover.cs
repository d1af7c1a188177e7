/*
 * Moves a missile along its local up axis at bulletSpeed and destroys it once lifeTime has counted
 * below zero.
 */
using UnityEngine;

public class MissileMover : MonoBehaviour
{
    public float bulletSpeed;
    public float lifeTime;

    void Update()
    {
        lifeTime -= Time.deltaTime;

        if (lifeTime < 0)
        {
            Destroy(gameObject);
            return;
        }

        transform.Translate(Vector3.up * bulletSpeed * Time.deltaTime);
    }
}
