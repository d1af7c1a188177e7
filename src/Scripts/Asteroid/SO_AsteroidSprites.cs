/*
 * Editor-created asset listing the sprites AsteroidMover chooses from at random for each asteroid.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class SO_AsteroidSprites : ScriptableObject
{
    public List<Sprite> SpritesList = new List<Sprite>();
}
