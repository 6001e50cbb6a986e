/*
 * Makes the hostage follow the player's carry state. While carryingBody is set, its Rigidbody
 * turns kinematic without gravity, its BoxCollider is disabled and it copies the PlayerBody
 * rotation. Otherwise physics is restored, with gravity on only while a short downward ray finds
 * nothing.
 */
using UnityEngine;

public class Hostage : MonoBehaviour
{
    private CharacterMovementScript cMS;

    private Rigidbody rb;
    private BoxCollider boxCol;
    private bool isGrounded;

    private GameObject player;
    private GameObject playerBody;

    // Start is called before the first frame update
    void Start()
    {
        cMS = GameObject.FindWithTag("Player").GetComponent<CharacterMovementScript>();

        rb = GetComponent<Rigidbody>();
        player = GameObject.FindWithTag("Player");
        playerBody = GameObject.FindWithTag("PlayerBody");
        rb.useGravity = true;
        boxCol = GetComponent<BoxCollider>();
    }

    // Update is called once per frame
    void Update()
    {
        CheckGrounding();

        if (cMS.carryingBody)
        {
            rb.isKinematic = true;
            rb.useGravity = false;
            boxCol.enabled = false;
            
            gameObject.transform.rotation = playerBody.transform.rotation;
        }
        else
        {
            rb.isKinematic = false;
            // A grounded hostage has gravity off, and gravity returns as soon as the ray misses.
            rb.useGravity = !isGrounded;
            boxCol.enabled = true;
        }
    }

    private void CheckGrounding()
    {
        RaycastHit hit;
        // The ray starts at the pivot and is tested against every layer, so the pivot must be
        // within 0.1 units of a surface below it to count as grounded.
        float distance = 0.1f;

        if (Physics.Raycast(transform.position, Vector3.down, out hit, distance))
        {
            isGrounded = true;
        }
        else
        {
            isGrounded = false;
        }
    }
}
