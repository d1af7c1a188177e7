/*
 * Editor-created asset holding a single BrickHealth value for the brick breaker.
 */
using UnityEngine;

[CreateAssetMenu]
public class BB_Settings : ScriptableObject
{
    public int BrickHealth;
}
