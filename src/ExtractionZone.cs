using UnityEngine;

public class ExtractionZone : MonoBehaviour
{
    private bool playerInside;
    private bool hostageInside;
    public GameMenus Menus;

    /// <summary>
    /// The flags are set by separate enter events, so the player and the hostage may arrive in
    /// either order.
    /// </summary>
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

    private void OnTriggerStay()
    {
        if (playerInside && hostageInside)
        {
            
            // GetKeyDown inside OnTriggerStay only works if a physics step lands in the frame
            // where E was pressed, so a press can be missed.
            if (Input.GetKeyDown(KeyCode.E))
            {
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
