/*
 * Ends the mission by returning to the main menu and freeing the cursor when E is pressed while
 * both a Player-tagged and a Hostage-tagged collider are inside this trigger. Trigger enter and
 * exit keep one flag per tag, and Update reads both.
 */
using UnityEngine;

public class ExtractionZone : MonoBehaviour
{
    private bool playerInside;
    private bool hostageInside;
    public GameMenus Menus;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            playerInside = true;
        }
        else if (other.gameObject.CompareTag("Hostage"))
        {
            hostageInside = true;
        }
    }

    private void Update()
    {
        if (playerInside && hostageInside)
        {
            
            // Checked every frame, so a press of E is seen whether or not a physics step lands in
            // its frame.
            if (Input.GetKeyDown(KeyCode.E))
            {
                // Menus must be assigned; MainMenu loads scene 0 and resets the panels.
                Menus.MainMenu();
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            playerInside = false;
        }
        else if (other.gameObject.CompareTag("Hostage"))
        {
            hostageInside = false;
        }
    }
}
