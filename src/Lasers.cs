/*
 * Touching the laser trigger sets BaseAlerted on the player's CharacterMovementScript, which is
 * found by tag at that moment.
 */
using UnityEngine;

public class Lasers : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            CharacterMovementScript characterMovementScript = GameObject.FindWithTag("Player").GetComponent<CharacterMovementScript>();
            characterMovementScript.BaseAlerted = true;
        }
    }
}
