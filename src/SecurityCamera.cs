/*
 * Drives a security camera that sweeps back and forth and raises the base alert after seeing the
 * player long enough. RotateCamera swings horizontalPivot around its local z axis. DetectPlayer
 * casts from cameraViewPoint toward the EnemyAimTarget while the player is inside this object's
 * trigger. Detection counts currentDetectionTime down while the player is seen and back up while
 * not, setting BaseAlerted on the player's CharacterMovementScript when it reaches zero.
 */
using UnityEngine;

public class SecurityCamera : MonoBehaviour
{
    [SerializeField] private float maxPan = 60f;
    [SerializeField] private float speed = 20f;
    /// <summary>
    /// Degrees turned in the current sweep direction, reset to 0 at each reversal.
    /// </summary>
    private float panSoFar;
    private bool panBack;

    private float detectionRange = 100f;

    [SerializeField] private Transform horizontalPivot;

    [SerializeField] private LayerMask detectionLayer;
    [SerializeField] private Transform cameraViewPoint;

    /// <summary>
    /// The first sweep turns only maxPan to reach one edge, and every later sweep covers maxPan *
    /// 2, so the camera swings between about start - maxPan and start + maxPan. With maxPan 60 and
    /// speed 20, it takes 3 s to reach the first edge and 6 s per sweep after that.
    /// </summary>
    private bool firstRotation = true;

    private void Start()
    {
        cMS = GameObject.FindWithTag("Player").GetComponent<CharacterMovementScript>();
        
        // The timer starts full, and Detection counts it down.
        currentDetectionTime = enemyDetectionTime;
    }

    private void Update()
    {
        RotateCamera();
        DetectPlayer();

        // Runs after DetectPlayer, so it uses this frame's sight result.
        Detection();
    }



    private void RotateCamera()
    {
        if (horizontalPivot && maxPan > 0f)
        {
            if (!panBack)
            {
                horizontalPivot.Rotate(0f, 0f, Time.deltaTime * speed);
                panSoFar += Time.deltaTime * speed;
                if (firstRotation)
                {
                    if (panSoFar >= maxPan)
                    {
                        panSoFar = 0f;
                        panBack = true;
                        firstRotation = false;
                    }
                }
                else
                {
                    if (panSoFar >= maxPan * 2)
                    {
                        panSoFar = 0f;
                        panBack = true;
                    }
                }
                
            }

            else
            {
                horizontalPivot.Rotate(0f, 0f, -(Time.deltaTime * speed));
                panSoFar += Time.deltaTime * speed;
                if (panSoFar >= maxPan * 2)
                {
                    panSoFar = 0f;
                    panBack = false;
                }
            }
        }
    }

    private Transform player;

    private void DetectPlayer()
    {
        // player is set only while the player is inside this trigger, so outside it the camera
        // sees nothing.
        if (player != null)
        {
            Vector3 direction = (player.position - transform.position).normalized;
            float distance = Vector3.Distance(transform.position, player.position);

            // detectionRange is fixed at 100 and is not exposed; the ray below also stops at that
            // length.
            if (distance <= detectionRange)
            {
                RaycastHit hit;
                // Only the first solid hit on detectionLayer counts; a hit that is not the player
                // means the player is not seen.
                if (Physics.Raycast(cameraViewPoint.position, direction, out hit, detectionRange, detectionLayer, QueryTriggerInteraction.Ignore))
                {
                    canSeePlayer = hit.collider.CompareTag("Player");
                }
                else
                {
                    canSeePlayer = false;
                }
            }
            else
            {
                canSeePlayer = false;
            }
        }
        else
        {
            canSeePlayer = false;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // The ray aims at the EnemyAimTarget object rather than at the collider that entered.
            player = GameObject.FindWithTag("EnemyAimTarget").transform;
        }

    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            player = null;
            canSeePlayer = false;
        }
    }

    /// <summary>
    /// Seconds of sight needed before the alert; at 60 fps, 0.5 is about 30 seen frames.
    /// </summary>
    [SerializeField] private float enemyDetectionTime = 0.5f;
    public  float currentDetectionTime;
    private CharacterMovementScript cMS;
    public bool canSeePlayer = false;
    
    private void Detection()
    {
        if (canSeePlayer)
        {
            if (!cMS.BaseAlerted)
            {
                // The countdown runs only before the alert; once BaseAlerted is set, the timer
                // stays where it is.
                currentDetectionTime -= Time.deltaTime;

                if (currentDetectionTime <= 0)
                {
                    cMS.BaseAlerted = true;
                }
            }
        }
        else if (!canSeePlayer && currentDetectionTime < enemyDetectionTime)
        {
            if (!cMS.BaseAlerted)
            {
                // Recovery runs at the same rate, so brief sightings add up. For example, 0.3 s
                // seen, 0.1 s hidden and 0.3 s seen again gives 0.5 - 0.3 + 0.1 - 0.3 = 0, which
                // raises the alert.
                currentDetectionTime += Time.deltaTime;
            }
        }
    }
}
