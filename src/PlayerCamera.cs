using UnityEngine;
using TMPro;

/// <summary>
/// Orbit camera plus shooting. Aim state, set in TakeInput, picks between the free orbit and the
/// over-the-shoulder aim path, and shows or hides the weapon.
/// </summary>
public class PlayerCamera : MonoBehaviour
{
    [Header("Camera Options")]
    public float distance = 3f; // Distance of camera from target
    public float sensitivity = 2f; // Mouse sensivity
    public float rotationSpeed = 500f; //Rotation Speed
    private float currentDistance; // Distance

    [Header("Fov Options")]
    public float aimFov; //Player FOV option on aiming
    public float tpsFov; // Player FOV option on not aiming
    public float runningDistance; //Camera distance from player on running
    public float distanceChangeSpeed;

    private float currentX; //Current x ax rotation
    private float currentY; //Current y ax rotation
    [HideInInspector]
    public bool isAiming; // Check if player is aiming

    public bool isUsingController; //Check if player is using controller

    [Header("Aim Camera Targets")]
    public Transform aimCamTarget; //Player aiming camera position on standing
    public Transform crouchAimCamTarget; //Player aiming camera position on crouching
    public Transform crawlingAimCamTarget; //Player aiming camera position on crawlingt

    public float lampSpeed = 0.1f; // Aiming camera movement speed

    [Header("Look Camera Targets")]
    public Transform lookCamTarget; //Player looking camera position on standing
    public Transform crouchLookCamTarget; //Player looking camera position on crouching
    public Transform crawlLookCamTarget; //Player looking camera position on crawling

    private bool crouching; //Check if player is crouching
    private bool crawling; //Check if player is crawling

    [Header("Camera Collider")]
    public LayerMask collisionLayer; //Layers that camera interact
    /// <summary>
    /// Compared with the distance from player to hit, which can never be longer than the ray, so
    /// with 590 the check practically always passes.
    /// </summary>
    public int maxCollisionDistance = 590;
    public float colliderXYOffset = 0.1f; //Camera offset from object its hitting right in order to not collide
    public Renderer mat; //Material Renderer to change over time the transparency of object that ia camera colliding;
    float hitDistance;



    [Header("Referances")]
    private CharacterMovementScript characterMovementScript;

    private Transform playerTransform; //Player Transform, Such as rotation, movement etc...
    private GameObject PlayerBody; //Player body to animate
    private Camera cam; // To grab camera referance

    private AudioSource src; //Access for source component for sound woah

    private Animator anim; //Animator referance of the player body





    //Shooting
    private float currentShootingRate;

    //Shooting Options
    [Header("Shooting")]
    public GameObject[] weapons;
    [HideInInspector]
    public int currentWeaponIndex;
    [HideInInspector]
    public bool infiniteAmmo;
    [HideInInspector]
    public GunInfo info;

    //UI
    [Header("UI")]
    public GameObject crossHair;

    public TextMeshProUGUI bulletCounter;

    public UserInterface UI;



    // Start is called before the first frame update
    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked; //Lock the cursor
        Cursor.visible = false; // Make cursor invisible

        PlayerBody = GameObject.FindWithTag("PlayerBody"); // Grabs The Player Body to change rotation
        playerTransform = GameObject.FindWithTag("Player").transform; //Grab player transform... Pretty sure you already know but anyways
        characterMovementScript = GameObject.FindWithTag("Player").GetComponent<CharacterMovementScript>(); // Grabs player movement script referance to see if player crouches
        cam = GetComponent<Camera>(); // Get camera referance (The one its attached tho script lol)

        // Reads the GunInfo of the starting weapon before SwitchWeapon, so info is never null in
        // later Update calls.
        info = weapons[currentWeaponIndex].GetComponent<GunInfo>();

        src = GetComponentInParent<AudioSource>(); // Grab player audio source so that we can allocate that role to gun its self

        anim = PlayerBody.GetComponent<Animator>();

        SwitchWeapon(currentWeaponIndex);







    }

    // Update is called once per frame
    void Update()
    {
        TakeInput(); //Get all inputs
        TpsCamera(); //Tps camera logic, movement etc...
        AimCamera(); // Aim camera logic, movement etc...
        // Collision runs after both camera paths have placed the camera, so it can pull the camera
        // back in front of walls.
        CameraCollision(); // deal with camera hitting objects
        UpdateUI();

        if (isAiming)
        {
            HandleAim();
        }
        else
        {
            HandleFree();
        }

        if (currentShootingRate > 0)
        {
            currentShootingRate -= Time.deltaTime;
        }

    }

    void UpdateUI()
    {
        bulletCounter.SetText(info.totalAmmoCount + "/" + info.ammoInMagazine);
    }


    //USERINPUT
    void TakeInput()
    {
        currentX += Input.GetAxis("Mouse X") * sensitivity; //GET MOUSE INPUT AND MULTIPLY WITH SET SENSITIVIY
        currentY -= Input.GetAxis("Mouse Y") * sensitivity; //GET MOUSE INPUT AND MULTIPLY WITH SET SENSITIVIY

        currentX += Input.GetAxis("LeftStickX") * sensitivity;
        // Stick Y is added, while mouse Y is subtracted, so the two pitch inputs invert
        // differently.
        currentY += Input.GetAxis("LeftStickY") * sensitivity;



        // Pitch is limited to -40 through 50 degrees so the orbit cannot flip over the player.
        currentY = Mathf.Clamp(currentY, -40, 50); //Limit vertical vector

        if (isUsingController)
        {
            // Raw trigger input is rounded, so the value counts as aiming only when it rounds to
            // -1, and as not aiming when it rounds to 0.
            if (Mathf.Round(Input.GetAxisRaw("AimController")) < -0.9f)
            {
                isAiming = true;
            }
            if (Mathf.Round(Input.GetAxisRaw("AimController")) == 0)
            {
                isAiming = false;
            }
        }

        if (!isUsingController)
        {
            if (Input.GetButton("Aim"))
            {
                isAiming = true; // Player is aiming
                if (info.hasScope)
                {
                    cam.fieldOfView = info.scopeFOV;
                }
                else
                {
                    cam.fieldOfView = aimFov;
                }
            }

            if (Input.GetButtonUp("Aim"))
            {
                isAiming = false; // Player is not aiming
                cam.fieldOfView = tpsFov;
            }


        }

        //PlayerMovementState
        crouching = characterMovementScript.isCrouching;
        crawling = characterMovementScript.isCrawling;



    }

    //TPSCAMERA AND MOVEMENT
    void TpsCamera()
    {

        if (!isAiming)
        {
            if (!characterMovementScript.isSprinting)
            {
                // Returns to normal distance five times faster than it pulls out for sprinting.
                currentDistance = Mathf.Lerp(currentDistance, distance, distanceChangeSpeed * 5 * Time.deltaTime);
            }
            else
            {
                currentDistance = Mathf.Lerp(currentDistance, runningDistance, distanceChangeSpeed * Time.deltaTime);
            }

            Vector3 position = new Vector3(0, 0, -currentDistance);

            Quaternion rotation = Quaternion.Euler(currentY, currentX, 0); //Adjust x and y vectors



            //Check player movement state, crouch, crawl... and set camera target position 
            if (!crouching && !crawling)
            {
                transform.position = lookCamTarget.position + rotation * position;
            }
            if (crouching && !crawling)
            {
                transform.position = crouchLookCamTarget.position + rotation * position;
            }
            if (crouching && crawling)
            {
                transform.position = crawlLookCamTarget.position + rotation * position;
            }

            // Always looks at the standing target, even when placed around the crouch or crawl
            // target.
            transform.LookAt(lookCamTarget.position); // Look at with given x and y vectors

            if (playerTransform && characterMovementScript.isMoving)
            {
                Quaternion forwardRot = Quaternion.LookRotation(transform.forward); //Generate forward rotation to move player

                // Keeps the player's own pitch and roll and copies only the camera yaw.
                forwardRot.eulerAngles = new Vector3(playerTransform.eulerAngles.x, forwardRot.eulerAngles.y, playerTransform.eulerAngles.z); // Fixed everywhere animation except for forward and back

                playerTransform.rotation = Quaternion.RotateTowards(playerTransform.rotation, forwardRot, rotationSpeed * Time.deltaTime); //Push player to rotate in forward direction
            }

        }
    }

    //AIMCAMERA AND MOVEMENT
    void AimCamera()
    {
        if (isAiming)

        {
            if (!crouching && !crawling)
            {
                // A fixed lerp factor per frame, not scaled by deltaTime, so how fast the aim
                // settles depends on frame rate.
                transform.position = Vector3.Lerp(transform.position, aimCamTarget.position, lampSpeed);
            }
            if (crouching && !crawling)
            {
                transform.position = Vector3.Lerp(transform.position, crouchAimCamTarget.position, lampSpeed);
            }
            if (crouching && crawling)
            {
                transform.position = Vector3.Lerp(transform.position, crawlingAimCamTarget.position, lampSpeed);
            }


            transform.rotation = Quaternion.Lerp(transform.rotation, aimCamTarget.rotation, lampSpeed);
            aimCamTarget.rotation = Quaternion.Euler(currentY, playerTransform.eulerAngles.y, 0f);

            //ROTATE PLAYER
            playerTransform.rotation = Quaternion.Euler(0f, currentX, 0f);
            //Rotate player body
            float yAngle = transform.eulerAngles.y;
            PlayerBody.transform.rotation = Quaternion.Euler(0f, yAngle, 0f);
        }
    }

    //FREE MODE 
    void HandleFree()
    {
        weapons[currentWeaponIndex].SetActive(false);
        crossHair.SetActive(false);
        anim.SetBool("HandgunOut", false);

        Debug.Log("Free");
    }

    void HandleAim()
    {
        crossHair.SetActive(true);

        weapons[currentWeaponIndex].SetActive(true);

        anim.SetBool("HandgunOut", true);

        Debug.Log("Aim");
        HandleInput();
        HandleCross();
    }

    void HandleInput()
    {
        if (!info.shootingMod && Input.GetButtonDown("Fire1")
    && CanShoot()) ShootRay(); //IF player is not shooting automatic and presses lmb, calls shoot method
        if (info.shootingMod && Input.GetButton("Fire1")
    && CanShoot())
        {
            ShootRay(); //IF player is shooting automatic and presses lmb, calls shoot method
            currentShootingRate = info.shootingRate;
        }
        if (Input.GetButtonDown("Reload") && CanReload()) Reload(); //IF Player presses reload button, call relaod method

        if (Input.GetAxis("Mouse ScrollWheel") > 0f)
        {
            // Scrolling cycles through weapons with wraparound. The +Length term keeps the index
            // from going negative, so from 0 with 3 weapons it goes to 2.
            SwitchWeapon((currentWeaponIndex + 1) % weapons.Length);
        }

        else if (Input.GetAxis("Mouse ScrollWheel") < 0f)
        {
            SwitchWeapon((currentWeaponIndex - 1 + weapons.Length) % weapons.Length);
        }
    }

    void HandleCross()
    {
        Ray ray = new Ray(transform.position, transform.forward);

        if (Physics.Raycast(ray, out RaycastHit hit, 100f, collisionLayer, QueryTriggerInteraction.Ignore))
        {
            if (hit.transform.CompareTag("Enemy") || hit.transform.CompareTag("Bullet") || hit.transform.CompareTag("EnemyPart") || hit.transform.CompareTag("Player"))
            {
                UI.onTarget = true;

            }
            else
            {
                UI.onTarget = false;

            }
        }
        else
        {
            UI.onTarget = false;
        }

    }

    /// <summary>
    /// The cooldown counts down in Update, so a shootingRate of 0.1 allows about 10 shots a second.
    /// </summary>
    bool CanShoot() => info.ammoInMagazine > 0 && currentShootingRate <= 0f; //Check if there is any bullet in magazine and the shooting rate cooldown is over

    bool CanReload() => (info.ammoInMagazine != info.magazineSize && info.totalAmmoCount > 0); //Check if player ammo isn't full and if there is atleast one more ammo

    void Reload()
    {
        // Moves only the rounds the magazine lacks, and no more than the reserve holds. For example,
        // 5 in a 12-round mag with 20 in reserve gives 12 and 13.
        int rounds = Mathf.Min(info.magazineSize - info.ammoInMagazine, info.totalAmmoCount);
        info.totalAmmoCount -= rounds; // Total bullet count subtracts the rounds moved
        info.ammoInMagazine += rounds;
    }





    void ShootRay()
    {


        if (!infiniteAmmo)
            info.ammoInMagazine--;
        Ray ray = new Ray(cam.transform.position, cam.transform.forward);

        // The visible bullet is cosmetic and is destroyed after 2 seconds. Damage comes only from
        // the camera raycast below.
        GameObject bullet = Instantiate(info.bulletPrefab, info.firePoint.position, transform.rotation);

        Rigidbody rb = bullet.GetComponent<Rigidbody>();
        Destroy(bullet, 2);
        rb.AddForce(transform.forward * info.BulletSpeed, ForceMode.Impulse);

        src.PlayOneShot(info.shotSound1);

        transform.parent.GetComponentInChildren<PlayerSoundMaker>().FireGun();

        if (Physics.Raycast(ray, out RaycastHit hit, 100f, collisionLayer, QueryTriggerInteraction.Ignore))
        {
            if (hit.transform.CompareTag("Enemy") || hit.transform.CompareTag("EnemyPart"))
            {
                if (hit.transform.GetComponent<EnemyHealth>() != null)
                {
                    hit.transform.GetComponent<EnemyHealth>().TakeDamage(info.BulletDamage);
                }
                else
                {
                    // An enemy part without EnemyHealth is resolved through its parent's
                    // ancestors.
                    hit.transform.parent.GetComponentInParent<EnemyHealth>().TakeDamage(info.BulletDamage);
                }
            }

            // Any rigidbody that is hit gets pushed along the line from the camera to the hit
            // point.
            Rigidbody rb2 = hit.collider.GetComponent<Rigidbody>();
            if (rb2 != null)
            {
                Vector3 force = hit.point - transform.position;
                rb2.AddForce(force.normalized * info.BulletForce);
            }
        }






    }
    void SwitchWeapon(int index)
    {
        // The old weapon is hidden before the index changes. At Start, old and new are the same
        // one, which ends up active.
        weapons[currentWeaponIndex].SetActive(false);

        weapons[index].SetActive(true);

        currentWeaponIndex = index;

        info = weapons[currentWeaponIndex].GetComponent<GunInfo>();
    }




    void CameraCollision()
    {

        // Casts from the player to the camera. The first blocking collider sets how close the
        // camera can be.
        Vector3 rayDirection = transform.position - playerTransform.position;
        float rayDistance = rayDirection.magnitude;


        if (Physics.Raycast(playerTransform.position, rayDirection.normalized, out RaycastHit hit, rayDistance, collisionLayer, QueryTriggerInteraction.Ignore))
        {
            hitDistance = Vector3.Distance(playerTransform.position, hit.point);

            if (hit.collider != null && !isAiming && !hit.collider.gameObject.CompareTag("Hostage") && hitDistance <= maxCollisionDistance) //If camera hits a collider wall/object
            {
                // Places the camera just in front of the hit point and 0.5 units higher. This is
                // skipped while aiming and for hostages.
                transform.position = new Vector3(hit.point.x - (rayDirection.normalized.x * colliderXYOffset), hit.point.y + 0.5f, hit.point.z - (rayDirection.normalized.z * colliderXYOffset)); //Not cool but works


                if (mat != null)
                    mat.material.SetFloat("_DissolveAmount", -hitDistance + 0.9f); //Change material value for transparency
                else
                    Debug.Log("Add material to player");

            }

        }
        else
        {



            hitDistance = 0;

            if (mat != null)
                mat.material.SetFloat("_DissolveAmount", -0.1f);
        }








    }


}
