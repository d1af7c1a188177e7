/*
 * Copies the Horizontal and Vertical input axes each frame into the PlayerController on the same
 * object.
 */
using UnityEngine;
using OBREVAN.AsteroidShooter;

public class GetInputs : MonoBehaviour
{
    PlayerController _player;

    void Awake()
    {
        _player = GetComponent<PlayerController>();
    }

    void Update()
    {
        _player.horizontalInput = Input.GetAxis("Horizontal");
        _player.verticalInput = Input.GetAxis("Vertical");
    }
}
