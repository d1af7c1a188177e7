/*
 * Moves an asteroid each frame in world space along a fixed random unit direction and spins every
 * child sprite. Speed is drawn from 0.5 to 2.5 and divided by size, so larger asteroids drift
 * slower. Start picks a random sprite for the first child from the assigned SO_AsteroidSprites
 * list.
 */
using UnityEngine;

public class AsteroidMover : MonoBehaviour
{
    [Header("Debug")]
    public SO_AsteroidSprites spritesList;
    Vector3 movementVector;

    public float size;
    public float speed;
    
    void Start()
    {
        SelectSprite();
        movementVector = Random.insideUnitCircle.normalized;
        UpdateSizeSpeed();
    }

    public void UpdateSizeSpeed()
    {
        speed = Random.Range(0.5f, 2.5f);
        speed /= size;
    }

    void Update()
    {
        transform.Translate(movementVector * speed * Time.deltaTime, Space.World);
        foreach (Transform spriteRendererPiece in transform)
        {
            // The spin is speed / size * 100 degrees per second: a roll of 2 at size 2 gives speed
            // 1 and a 50-degree-per-second turn.
            spriteRendererPiece.Rotate(0, 0, (speed / size) * 100 * Time.deltaTime);
        }
    }

    void SelectSprite()
    {
        int randomNumber = Random.Range(0, spritesList.SpritesList.Count);
        transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = spritesList.SpritesList[randomNumber];
        //array of spritesheet, random number to select sprite
    }
}
