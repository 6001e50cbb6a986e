/*
 * Lets the player climb a ladder. Inside the trigger, pressing Jump disables
 * CharacterMovementScript, and Update then moves the player vertically by the Vertical axis.
 * Diving is disabled while inside, and leaving the trigger ends climbing and restores both
 * movement and diving.
 */
using UnityEngine;

public class ladderScript : MonoBehaviour
{
    public float climbSpeed = 3f;

    public bool isLadderClimbing;

    private CharacterMovementScript playerScript;
    private GameObject Player;

    private void Start()
    {
        Player = GameObject.FindWithTag("Player");
        playerScript = Player.GetComponent<CharacterMovementScript>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            playerScript.canDive = false;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if(other.gameObject.tag == "Player" && Input.GetButton("Jump") && isLadderClimbing == false)
        {
            isLadderClimbing = true;
            
            // With the movement script off, only this Update moves the player, so horizontal input
            // does nothing until the player leaves the trigger.
            playerScript.enabled = false;
            playerScript.isMoving = false;
        }

        if (other.gameObject.tag == "Player")
        {
            Debug.Log("What");
        }
    }

    private void Update()
    {
        float verticalInput = Input.GetAxis("Vertical");

        if(isLadderClimbing == true)
        {
            Vector3 playerPos = Player.transform.position;
            // For example, full Vertical input of 1 at climbSpeed 3 moves 3 units per second, and
            // negative input climbs down.
            playerPos.y += verticalInput * climbSpeed * Time.deltaTime;
            Player.transform.position = playerPos;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            isLadderClimbing = false;

            playerScript.enabled = true;

            playerScript.canDive = true;
        }
    }
}
