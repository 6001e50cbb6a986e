/*
 * Sets a loudness value and the radius of the attached capsule trigger each frame, and hands that
 * loudness to any EnemyHearNoise collider inside the trigger. FireGun starts a timed gunshot state
 * with the large radius and gunSound. Otherwise the radius is the normal size and the loudness
 * follows the player's movement flags. An EnemyHearNoise collider that leaves the trigger is sent
 * zero.
 */
using UnityEngine;

public class PlayerSoundMaker : MonoBehaviour
{
    private CharacterMovementScript cMS;
    public float normalSoundBobbleSize  = 0.5f;
    public float gunSoundBobbleSize     = 5f;
    public bool isFiring;
    public float gunSound               = 2000f;
    public float gunSoundTimer          = 0.5f;
    public float moveSound;
    public float crouchSound;
    public float crawlSound;
    public float sprintSound;
    [HideInInspector] public float currentSound;
    
    void Start()
    {
        // Needs an object tagged Player with a CharacterMovementScript, because Update reads its
        // flags every frame.
        cMS = GameObject.FindWithTag("Player").GetComponent<CharacterMovementScript>();
    }

    void Update()
    {
        if (isFiring == true)
        {
            GetComponent<CapsuleCollider>().radius = gunSoundBobbleSize;
            currentSound = gunSound;

            // FireGun resets this to 1, so the gun state lasts about a second from the latest
            // shot; firing again after 0.6 seconds restarts the full second.
            gunSoundTimer -= Time.deltaTime;
            if (gunSoundTimer <= 0)
            {
                isFiring = false;
            }
        }
        else
        {
            GetComponent<CapsuleCollider>().radius = normalSoundBobbleSize;
            
            // The branches are checked in order, so when several flags are set while moving,
            // sprinting wins over crawling and crawling wins over crouching.
            if (cMS.isMoving && cMS.isCrouching == false && cMS.isCrawling == false && cMS.isSprinting == false)
            {
                currentSound = moveSound;
            }
            else if (cMS.isCrouching && cMS.isCrawling == false && cMS.isSprinting == false && cMS.isMoving == true)
            {
                currentSound = crouchSound;
            }
            else if (cMS.isCrawling && cMS.isSprinting == false && cMS.isMoving == true)
            {
                currentSound = crawlSound;
            }
            else if(cMS.isSprinting && cMS.isMoving == true)
            {
                currentSound = sprintSound;
            }
            else if (cMS.isMoving == false)
            {
                currentSound = 0;
            }
        }
    }

    public void FireGun()
    {
        isFiring = true;
        gunSoundTimer = 1;
    }

    void OnTriggerStay(Collider other)
    {
        if (other.GetComponent<EnemyHearNoise>() != null)
        {
            // OnTriggerStay runs every physics step while the collider stays inside, so the
            // listener keeps receiving the current loudness.
            other.GetComponent<EnemyHearNoise>().HearNoise(currentSound);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<EnemyHearNoise>() != null)
        {
            other.GetComponent<EnemyHearNoise>().HearNoise(0);
        }
    }
}
