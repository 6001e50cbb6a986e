using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Player controller driven once per frame by Update. Speed is a single value that Sprint, Crouch,
/// Crawl and Interact overwrite in turn, so the step that runs last in a frame decides the speed
/// used next frame.
/// </summary>
public class CharacterMovementScript : MonoBehaviour
{
    [Header("Speed Options")]
    public float walkSpeed = 6f; //Player Walk Speed;
    private float movementSpeed; //Just a var to override and hold the values of walkSpeed, sprintSpeed, crouchSpeed;
    private Vector3 movement; // Movement vector built from player input
    public float sprintSpeed = 10f;
    public float crouchSpeed = 3f;
    public float crawlingSpeed = 2f;
    public float carrySpeed = 4f;

    [Header("Player Checks")]
    [HideInInspector]
    public bool isMoving; // A referance to check if player isMoving. THIS IS NOT MOVEMENT ABOUT WALKING FUNCTION - INFORMATION PURPOSE!
    [HideInInspector]
    public bool isCrouching;  // A referance to check if player isCrouching. 
    [HideInInspector]
    public bool isCrawling;   // A referance to check if player isCrawling. 
    [HideInInspector]
    public bool isSprinting; // A referance to check if player isSprinting. 


    [Header("Stand, Crouch, Crawl Options")]
    private float standingHeight = 1.9f;
    private float crouchingHeight = 1.0f;
    private Vector3 standingCenter = new Vector3(0, 1.0f, 0);
    private Vector3 crouchingCenter = new Vector3(0, 0.6f, 0);
    private Vector3 crawlingCenter = new Vector3(0, 0.4f, 0);
    private float crawlingHeight = 0.6f;




    private float gravity = -9.81f; // Gravity value for gravity physics
    private bool isGrounded; // A referance if player isGrounded
    private bool canClimb; //Check if player is climbing
    private float verticalVelocity; //Abstract value to use for calculate players fall
    private float pressAmount; // Timer for buttons

    private bool isDiving; //Referance to see if player is diveing
    private bool canFall = true; 
    private bool canWalk = true;
    [HideInInspector]
    public bool canDive = true;

    [Header("Referances")]
    private CharacterController characterController; // Player Character Controller
    private GameObject PlayerBody; // Player Body to rotate player to given guide
    private Animator animator; //Animator referance for player animations

    //Variables
    public float DiveSpeed = 10f;
    public float DiveTime = 0.25f;

    [Header("Climbing")]
    public float climbDistance; // Climb Distance
    public LayerMask climbLayer; // Climb allway layer
    private GameObject interectPosition; // Interect position wich is where player detects if there is a climbable object

    private PlayerCamera cam; // camera referance to measure if player is aiming

    [Header("Interact")]
    public Transform carryBody;
    private float timeToCrawl = 0.3f;
    private Ray interactRay;
    [HideInInspector]
    public bool carryingBody;
    private GameObject currentBodyCarried;

    /// <summary>
    /// While true, Bugs snaps the body to the root every frame. Climb clears it for the length of
    /// the animation so the body can move freely, and the same flag keeps a second climb from
    /// starting meanwhile.
    /// </summary>
    private bool posFix = true; //Petty fix - Due to dystated movements when animating player, the player character is placed with a vector offset on its position. This will fix it to match the player body.

    [HideInInspector]
    public bool BaseAlerted; // Check to see if base is alerted;

    private GameObject aimTarget; // An object to fix aiming referance position while crawling or crouching helping AI to aim best possible

    [Header("Cover")]
    public float coverDistance = 1.5f;
    public LayerMask coverLayer;
    private bool inCover;


    [Header("Enemy Covers")]
    //Enemy Fov
    [HideInInspector]
    public List<GameObject> availableCovers;
    public string coverTag = "Cover";

    // Start is called before the first frame update
    void Start()
    {
        PlayerBody = GameObject.FindWithTag("PlayerBody"); // Grabs The Player Body to rotate
        animator = PlayerBody.GetComponent<Animator>(); // Grabs player animator referances

        characterController = GetComponent<CharacterController>(); // Get player character controller component
        cam = GameObject.FindWithTag("MainCamera").GetComponent<PlayerCamera>(); // Grab cam referance to Check there if player is aiming

        interectPosition = GameObject.FindWithTag("interect"); // Get interect position for climb and other future use

        aimTarget = GameObject.FindWithTag("EnemyAimTarget");

        movementSpeed = walkSpeed; // Makes player start walk speed

        // Cover scanning runs on a fixed 0.2 second coroutine rather than every frame.
        StartCoroutine(FOVRoutine());


    }

    // Update is called once per frame
    void Update()
    {
        Walk(); //All Walk Functions and logic
        Sprint(); //All Sprint Function and logic
        Crouch(); //All Crouch functions and logic
        Crawl();
        // Climb is a coroutine so it can wait out the animation. A new one starts every frame, but
        // it only does work on the frame E is pressed.
        StartCoroutine(Climb()); //All Climb functions and logic
        Cover();
        CoverMove();
        // Gravity runs before Grounded, so it uses the grounded state from the previous frame's
        // Move calls.
        Gravity(); //Fall physics and functions
        Grounded(); // Detect player if grounded
        Animate(); // Handle Walk, Sprint, Crouch animations
        HoldButton();
        // E also triggers Climb in the same frame, so one key press can both climb and pick up or
        // drop a body.
        Interact();
        Target();
        Bugs();




    }

    void Walk()
    {
        if (canWalk)
        {
            float x = Input.GetAxis("Horizontal"); //Get the left right ax of Input system
            float y = Input.GetAxis("Vertical"); // Get Front back ax of Input system

            // Normalizing keeps diagonal input at the same speed as straight input. With no input
            // the vector stays zero.
            movement = (transform.right * x + transform.forward * y).normalized; //Normalize movement and get the right and front vector and normalize it
            movement *= movementSpeed; // Movement depends on the current movement speed

            characterController.Move(movement * Time.deltaTime); // Move player based on what was setted above

            // Uses the speed-scaled vector, so with walkSpeed 6 any nonzero stick input passes the
            // 0.1 threshold.
            if (movement.magnitude >= 0.1f) // If there is any movement on right and front vectors
            {
                if (!cam.isAiming) //If camera state is not at Aiming state
                {
                    // Atan2(x, z) gives the yaw from world +Z. For example, movement (1, 0, 1)
                    // gives 45 degrees.
                    float angle = Mathf.Atan2(movement.x, movement.z) * Mathf.Rad2Deg; //Calculate the angle betweens two vectors
                    Quaternion rotation = Quaternion.Euler(0f, angle, 0f); //Set this rotation by multipling with Rad2Deg
                    PlayerBody.transform.rotation = rotation; // Finally, set the player body transform rotation to new rotation to see if its right
                }
                isMoving = true; // Player walks emulator
            }
            else
            {
                isMoving = false; // Player not walking emulator
            }

            // isDiving is set right after the coroutine starts, so holding Jump cannot queue a
            // second dive before the flag is seen.
            if (Input.GetButtonDown("Jump") && !isCrawling && !isDiving && canDive) // If player is not crawling and press jump key
            {
                StartCoroutine(Dive());
                isDiving = true;
                animator.SetTrigger("Dive");
            }
        }

    }




    /// <summary>
    /// Pushes the body forward for DiveTime seconds. With the defaults that is 10 × 0.25 = 2.5
    /// units. The dive always ends in a crawl.
    /// </summary>
    private IEnumerator Dive()
    {
        float startTime = Time.time;
        while (Time.time < startTime + DiveTime)
        {

            characterController.Move(PlayerBody.transform.forward * DiveSpeed * Time.deltaTime);
            yield return null;
        }


        isCrouching = true;
        isCrawling = true;
        isDiving = false;
        animator.SetBool("isCrawling", true);
    }

    void Sprint()
    {
        // The !isSprinting check makes this run only on the frame sprint starts.
        if (Input.GetButton("Sprint") && isMoving && !isSprinting && !isCrouching && !cam.isAiming) // If player presses shift and is moving and is not sprinting and is not crouching and is not aiming
        {
            isSprinting = true; // Set player to sprinting state
            movementSpeed = sprintSpeed; // Assign sprint speed to player movement speed
        }

        if (isSprinting)
        {
            if (!isMoving || !Input.GetButton("Sprint")) // If player is sprinting (if the first if statement is processed) and if player not moving or if player not pressing shift
            {
                isSprinting = false; // Set player sprint state to false
                movementSpeed = walkSpeed; // revert players speed to walk speed
            }
        }
    }

    /// <summary>
    /// The height and center are applied only while grounded, so crouching in the air keeps the
    /// standing capsule until landing.
    /// </summary>
    void Crouch()
    {
        if (isCrouching && isGrounded) // IF player is crouchingUI (Something that was set in HoldButton void)
        {
            characterController.height = crouchingHeight; // Set player character controller height to crouchingHeight (Should lower view port but not working as expected)
            characterController.center = crouchingCenter; // Assign character controller center to crouch height (Same as previous line for same reason)
            animator.SetBool("isMoving", false); //Set player animator isMoving to false -- If we dont change to false, we may face player moving and crouching -> undesired behaviour -- Animations settings are itself is just boolean so it may occur
            animator.SetBool("isSprinting", false); //Set player animator isSprinting to false -- If we dont change to false, we may face player moving and crouching -> undesired behaviour -- Animations settings are itself is just boolean so it may occur
        }

        if (!isCrouching && !isCrawling) // IF player state is standing (Human like)
        {
            characterController.height = standingHeight; // Set player character controller height back to default
            characterController.center = standingCenter; // Assign character controller center back to default (Same reason as up)
        }

        // This runs after Sprint in the same frame, so crouch speed wins over sprint speed.
        if (isCrouching && !isCrawling) // IF player state is crouching (Human like)
        {
            movementSpeed = crouchSpeed; // Set player movements speed to crouchSpeed
        }

        // Going back to walk speed here also undoes any carry speed, until Interact sets it again
        // later in the same frame.
        if (!isCrouching && !isSprinting && !isCrawling) // IF player is not crouching and is not sprinting
        {
            movementSpeed = walkSpeed; // revert players speed to walk speed
        }
    }

    void Crawl()
    {
        if (isCrawling && isGrounded) // IF player is crawling (Something that was set in HoldButton void)
        {
            characterController.height = crawlingHeight; // Set player character controller height to crawlingHeight
            characterController.center = crawlingCenter; // Assign character controller center to crawl height
            animator.SetBool("isMoving", false); //Set player animator isMoving to false -- If we dont change to false, we may face player moving and crouching -> undesired behaviour -- Animations settings are itself is just boolean so it may occur
            animator.SetBool("isSprinting", false); //Set player animator isSprinting to false -- If we dont change to false, we may face player moving and crouching -> undesired behaviour -- Animations settings are itself is just boolean so it may occur
        }

        // Crawl runs after Crouch, so crawling speed overrides crouch speed.
        if (isCrawling) // IF player state is crawling
        {
            movementSpeed = crawlingSpeed; // Set player movements speed to crawlingSpeed
        }
    }

    IEnumerator Climb()
    {
        if (Input.GetKeyDown(KeyCode.E))
        {
            Ray ray = new Ray(interectPosition.transform.position, transform.forward);



            // The assignment inside the if is on purpose. It stores the raycast result in canClimb
            // and tests it.
            if (canClimb = Physics.Raycast(ray, out RaycastHit hit, climbDistance, climbLayer))
            {
                if (posFix)
                {
                    posFix = false;
                    animator.SetTrigger("Climb");

                    // The capsule is moved only after this delay, so hit is read from the frame E
                    // was pressed.
                    yield return new WaitForSeconds(1.3f); //Ideally depends on animation but has to be lowered until bug is fixed

                    Vector3 targetPos = GetClimbPoint(hit.transform.GetComponent<Collider>().bounds, transform.position);

                    // Moves the capsule to the top of the hit collider's bounds, 0.1 units lower,
                    // in one step. CharacterController collisions still apply.
                    characterController.Move(targetPos - transform.position - new Vector3(0, 0.1f, 0));
                    posFix = true;
                }


            }
        }
    }

    /// <summary>
    /// Returns the closest point on the bounds, dropped to the bounds' bottom Y. Cover movement
    /// uses it to slide along the base of the object.
    /// </summary>
    private Vector3 GetClosestPointOnLowerEdge(Bounds bounds, Vector3 playerPosition)
    {
        // Calculate the closest point on the object's bounding box to the player's position
        Vector3 closestPoint = bounds.ClosestPoint(playerPosition);

        // Place it on the lower side
        closestPoint.y = bounds.min.y;

        return closestPoint;
    }

    private static Vector3 GetClimbPoint(Bounds bounds, Vector3 playerPosition)
    {
        // Calculate the closest point on the object's bounding box to the player's position
        Vector3 closestPoint = bounds.ClosestPoint(playerPosition);

        // Place it on the upper side
        closestPoint.y = bounds.max.y;

        //To avoid player police raycast object
        float offsetX = (closestPoint.x > bounds.center.x) ? -0.3f : 0.3f;
        float offsetZ = (closestPoint.z > bounds.center.z) ? -0.3f : 0.3f;

        // Adjust the closestPoint by adding or subtracting the offset value
        closestPoint.x += offsetX;
        closestPoint.z += offsetZ;

        return closestPoint;
    }

    void Cover()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            if (!inCover)
            {

                if (Physics.Raycast(interectPosition.transform.position, interectPosition.transform.forward, out RaycastHit hit, coverDistance, coverLayer))
                {
                    Debug.Log("InCover");
                    // Cover turns off Walk, so from here CoverMove is the only thing moving the
                    // player horizontally.
                    isMoving = false;
                    inCover = true;
                    canWalk = false;
                }
            }
            else
            {
                Debug.Log("OutOfCover");
                inCover = false;
                canWalk = true;
            }


        }
    }

    void CoverMove()
    {
        if (inCover)
        {
            if (Physics.Raycast(interectPosition.transform.position, interectPosition.transform.forward, out RaycastHit hit, coverDistance, coverLayer))
            {
                // Calculate the normal of the object
                Vector3 objectNormal = hit.normal;
                objectNormal.y = 0; // Keep it horizontal
                                    // Calculate the target rotation
                Quaternion targetRotation = Quaternion.LookRotation(-objectNormal);

                // Rotate towards the target rotation with a little smooth
                PlayerBody.transform.rotation = Quaternion.Slerp(PlayerBody.transform.rotation, targetRotation, Time.deltaTime * 10);

                //lateral movement
                float xInput = Input.GetAxis("Horizontal");
                // Down crossed with the surface normal gives the horizontal tangent along the
                // wall. Horizontal input then slides the player left or right along the cover.
                Vector3 movement = Vector3.Cross(Vector3.down, hit.normal) * xInput;
                movement = movement.normalized;


                // Calculate the target position along the lower bound of the object's bounding box
                Bounds objectBounds = hit.transform.GetComponent<Collider>().bounds;
                Vector3 targetPosition = GetClosestPointOnLowerEdge(objectBounds, transform.position) + movement;

                // Move towards the target position
                characterController.Move((targetPosition - transform.position) * Time.deltaTime * crawlingSpeed);
            }
            else
            {
                // Losing the wall ahead, for example by sliding past its end, drops the player out
                // of cover on its own.
                inCover = false;
                canWalk = true;
            }
        }
    }

    void Gravity()
    {
        if (canFall)
        {

            // Holding the speed at -2 instead of 0 keeps the controller pressed to the ground so
            // isGrounded stays true.
            if (isGrounded && verticalVelocity < 0) // if player is on ground and player is falling (emulating fall)
            {
                verticalVelocity = -2f; // Set vertical ax to its default
            }

            // Speed is added per second and then applied with a second deltaTime, which is the
            // standard two-step fall integration.
            verticalVelocity += gravity * Time.deltaTime; // Add gravity to that position
            Vector3 velocity = new Vector3(0, verticalVelocity, 0); // Since were dealing with three ax, push the changes to vertical
            characterController.Move(velocity * Time.deltaTime); //Fall
        }
    }

    void Grounded()
    {
        isGrounded = characterController.isGrounded; // Player Grounded Check

        if (isGrounded && verticalVelocity < 0)  // if player is on ground and player is falling (emulating fall)
        {
            verticalVelocity = -2f; // Set vertical ax to its default
        }
    }

    /// <summary>
    /// Mirrors the state flags into Animator bools. Only the cases listed are written, so some
    /// bools keep their last value, for example isSprinting while standing still.
    /// </summary>
    void Animate()
    {
        if (isMoving && !isSprinting && !isCrouching && !isCrawling)
        {
            animator.SetBool("isMoving", true);
        }

        if (!isMoving && !isSprinting && !isCrouching && !isCrawling)
        {
            animator.SetBool("isMoving", false);
        }

        if (isMoving && isSprinting && !isCrouching && !cam.isAiming)
        {
            animator.SetBool("isSprinting", true);
        }

        if (isMoving && !isSprinting && !isCrouching)
        {
            animator.SetBool("isSprinting", false);
        }

        if (isCrouching)
        {
            animator.SetBool("isCrouching", true);
        }
        if (!isCrouching)
        {
            animator.SetBool("isCrouching", false);
        }

        if (isCrouching && isMoving)
        {
            animator.SetBool("isCrouchWalking", true);
        }
        if (isCrouching && !isMoving)
        {
            animator.SetBool("isCrouchWalking", false);
        }
        if (!isCrouching)
        {
            animator.SetBool("isCrouchWalking", false);
        }

        if (isCrawling)
        {
            animator.SetBool("isCrawling", true);
        }
        if (!isCrawling)
        {
            animator.SetBool("isCrawling", false);
        }


    }

    void HoldButton()
    {
        if (Input.GetButton("Crouch"))
        {
            pressAmount += Time.deltaTime;

        }
        else
        {
            pressAmount = 0f;
        }


        // The toggle only fires on the press frame, when pressAmount is one frame's delta. A quick
        // tap switches crouch, and holding past timeToCrawl starts a crawl.
        if (Input.GetButtonDown("Crouch") && pressAmount < timeToCrawl)
        {
            isCrouching = !isCrouching;
        }

        if (Input.GetButton("Crouch") && pressAmount > timeToCrawl && !isCrawling) //IF player hold button more than "timeToCrawl" variable and is not crawling yet
        {
            isCrawling = true;
            isCrouching = true;
        }

        // On the frame a crawl starts, GetButtonDown is false, so this only fires on a later
        // press, which ends the crawl back into a crouch.
        if (Input.GetButtonDown("Crouch") && isCrawling) // IF player is crawling (set up above) and press button
        {
            isCrawling = false; //Set crawling state to false
            isCrouching = true; //Set crouching state to true
        }

    }

    void Interact()
    {
        if (Input.GetKeyDown(KeyCode.E))
        {
            if (carryingBody) // if player is carrying a body
            {
                carryingBody = false; // Revert flag
                // Detaches the body from the carry point so it stays where it was dropped.
                currentBodyCarried.transform.SetParent(null);
                // Enemies were never made kinematic on pickup, so their rigidbodies are not
                // re-enabled on drop either.
                if (!currentBodyCarried.CompareTag("Enemy"))
                {
                    Rigidbody[] rbArray = currentBodyCarried.GetComponentsInChildren<Rigidbody>();

                    foreach (Rigidbody rb in rbArray)
                    {
                        rb.isKinematic = false;
                    }

                }
                else
                {
                    carryBody.position += new Vector3(0, 0.75f, 0); // Raise the carry point back to where it was before the enemy
                }

                currentBodyCarried = null; // Remove refarance
                movementSpeed = walkSpeed; // Revert speed

            }
            else
            {


                interactRay = new Ray(interectPosition.transform.position, transform.forward);

                // A fixed 1 unit reach on all layers, measured from the interact point.
                if (Physics.Raycast(interactRay, out RaycastHit hit, 1f))
                {
                    if (hit.transform.CompareTag("Hostage") || hit.transform.CompareTag("Corpse"))
                    {
                        currentBodyCarried = hit.transform.gameObject;


                        Rigidbody[] rbArray = currentBodyCarried.GetComponentsInChildren<Rigidbody>();

                        foreach (Rigidbody rb in rbArray)
                        {
                            rb.isKinematic = true;
                        }

                        carryingBody = true; // if player presses e and has a hit it will grab currentBodyCarried
                    }

                    // An enemy can only be picked up while its FieldOfView does not see the
                    // player. Picking it up sets it passive.
                    if (hit.transform.CompareTag("Enemy") && !hit.transform.gameObject.GetComponent<FieldOfView>().canSeePlayer)
                    {
                        currentBodyCarried = hit.transform.gameObject;
                        // Lowers the carry point by 0.75 each time an enemy is picked up. Dropping
                        // the enemy raises it back.
                        carryBody.position = new Vector3(carryBody.position.x, carryBody.position.y - 0.75f, carryBody.position.z); //Move carry body slightly under because of enemies hight
                        hit.transform.gameObject.GetComponent<EnemyLogicManager>().passive = true;
                        Debug.Log(hit.transform.gameObject.name + " has become passive");


                        carryingBody = true;
                    }
                }
            }
        }


        // The body is re-parented and snapped to the carry point every frame, and speed is forced
        // to carrySpeed after Crouch and Crawl have run.
        if (carryingBody && currentBodyCarried != null)
        {
            currentBodyCarried.transform.SetParent(carryBody);
            currentBodyCarried.transform.localPosition = Vector3.zero;

            currentBodyCarried.transform.localRotation = Quaternion.identity;
            movementSpeed = carrySpeed;

        }
    }

    /// <summary>
    /// Moves the target that enemies aim at to chest, crouch or prone height: 0.8, 0.4 or 0.1 above
    /// the root.
    /// </summary>
    void Target()
    {
        if (!isCrouching && !isCrawling)
            aimTarget.transform.position = new Vector3(transform.position.x, transform.position.y + 0.8f, transform.position.z);

        if (isCrouching && !isCrawling)
            aimTarget.transform.position = new Vector3(transform.position.x, transform.position.y + 0.4f, transform.position.z);

        if (isCrawling)
            aimTarget.transform.position = new Vector3(transform.position.x, transform.position.y + 0.1f, transform.position.z);
    }

    private IEnumerator FOVRoutine()
    {
        WaitForSeconds wait = new WaitForSeconds(0.2f);
        yield return wait;
        // This first fill is replaced by the Clear in the first check, 0.2 seconds later.
        foreach (GameObject cover in GameObject.FindGameObjectsWithTag(coverTag))
        {
            availableCovers.Add(cover);
        }
        while (true)
        {
            yield return wait;
            FieldOfViewCheck();
        }
    }

    /// <summary>
    /// Rebuilds the cover list. A cover is left out when the first thing hit on the ray toward it
    /// is another object tagged Cover. A ray that hits nothing still adds the cover.
    /// </summary>
    private void FieldOfViewCheck()
    {
        availableCovers.Clear();
        foreach (GameObject cover in GameObject.FindGameObjectsWithTag(coverTag))
        {
            if (cover == null)
            {
                Debug.LogWarning("Cover object is null!");
                continue;
            }
            if (Physics.Raycast(new Ray(transform.position, (cover.transform.position - transform.position)), out RaycastHit hit, Mathf.Infinity))
            {
                if (hit.transform.CompareTag("Cover") && hit.transform != cover.transform)
                {
                    availableCovers.Remove(cover);
                    continue;
                }
            }


            availableCovers.Add(cover);
        }
    }

    void Bugs()
    {
        if (posFix)
            PlayerBody.transform.position = transform.position;
    }


}
