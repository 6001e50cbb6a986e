/*
 * Shows or hides the Keypad object while the player stands in this trigger and holds E, flipping
 * it at most once per toggleCooldown seconds. Leaving the trigger always hides it.
 */
using UnityEngine;

public class EnterKeypad : MonoBehaviour
{
    public GameObject Keypad;
    private bool isActive;
    private bool canToggle = true;
    public float toggleCooldown = 0.5f;

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player") && Input.GetKey(KeyCode.E) && canToggle == true)
        {
            isActive = !isActive;

            if (Keypad != null)
            {
                Keypad.SetActive(isActive);
            }

            canToggle = false;
            
            // OnTriggerStay runs every physics step, so without this delay a held E would flip the
            // keypad on and off repeatedly.
            Invoke(nameof(ResetToggle), toggleCooldown);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            isActive = false;
            if (Keypad != null)
            {
                Keypad.SetActive(false);
            }
        }
    }

    private void ResetToggle()
    {
        canToggle = true;
    }
}
