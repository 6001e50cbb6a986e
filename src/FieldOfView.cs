/*
 * Decides whether an enemy sees the player or a corpse, whether it has a clear line of fire, and
 * how strongly it has detected the player. A coroutine runs the sight check, which writes
 * canSeePlayer, canSeeCorpse, distanceToPlayer, target and availableToShoot, and FixedUpdate turns
 * canSeePlayer and distanceToPlayer into detectionLevel. Rays start from the three points pos1 to
 * pos3 and aim at the object tagged EnemyAimTarget, found once in Start. An EnemyDetector and a
 * NavMeshAgent on the same object are required.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FieldOfView : MonoBehaviour
{
    /// <summary>
    /// Radius of the overlap sphere around pos2 that finds candidate colliders on targetMask.
    /// </summary>
    public float radius = 15;
    /// <summary>
    /// Full cone width in degrees; a target counts only when its angle from forward is under half
    /// of this.
    /// </summary>
    [Range(0, 360)]
    public float angle = 70;

    public LayerMask targetMask;
    public LayerMask obstructionMask;

    public bool canSeePlayer;
    public bool canSeeCorpse;
    [HideInInspector] public float distanceToPlayer;
    /// <summary>
    /// Stays 0 while the player is unseen; otherwise it runs from 1 (farthest) to 5 (closest).
    /// </summary>
    [HideInInspector] public int detectionLevel;
    [HideInInspector] public bool availableToShoot;

    //Raycast Pos
    public GameObject pos1;
    public GameObject pos2;
    public GameObject pos3;
    
    /// <summary>
    /// Set to the Player transform when the player is seen, and left unchanged when sight is lost.
    /// </summary>
    [HideInInspector] public Transform target;
    private GameObject aimTarget;

    //References
    private UnityEngine.AI.NavMeshAgent agent;
    private EnemyDetector eD;

    private void Start()
    {
        eD = GetComponent<EnemyDetector>();
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        aimTarget = GameObject.FindWithTag("EnemyAimTarget");
        StartCoroutine(FOVRoutine());
    }

    private IEnumerator FOVRoutine()
    {
        // One WaitForSeconds is reused on every pass. Because the wait is shorter than a typical
        // frame, the check runs about once per frame.
        var wait = new WaitForSeconds(0.01f);

        while (true)
        {
            yield return wait;
            FieldOfViewCheck();
        }
    }

    /// <summary>
    /// The level is recomputed each physics step from whatever values the latest sight check left.
    /// </summary>
    private void FixedUpdate()
    {
        DetectionLevelCalculator();
    }

    private void FieldOfViewCheck()
    {
        // Until EnemyDetector reports the player, the agent halts while the player is seen and
        // moves otherwise. This reads canSeePlayer from the previous check, because it runs before
        // the update below.
        if (eD.playerDetected == false)
        {
            agent.isStopped = canSeePlayer;
        }

        var rangeChecks = Physics.OverlapSphere(pos2.transform.position, radius, targetMask);
        // The direction runs from the enemy's pivot to the aim target, not to the overlapped
        // collider, so the view-cone test below gives the same answer for every collider in the
        // loop.
        Vector3 directionToTarget = (aimTarget.transform.position - transform.position).normalized;

        // This is the pivot-to-aim-target distance; when the player is seen it is overwritten
        // below with the shortest ray length.
        distanceToPlayer = Vector3.Distance(transform.position, aimTarget.transform.position);
        // Line of fire is checked from pos1 to the aim target, independent of range and view angle.
        if (!Physics.Raycast(pos1.transform.position, aimTarget.transform.position - pos1.transform.position, Vector3.Distance(pos1.transform.position, aimTarget.transform.position), obstructionMask))
        {
            availableToShoot = true;
        }
        else
        {
            availableToShoot = false;
        }
        
        // Colliders are visited in OverlapSphere order, and the first player or corpse sighting
        // returns at once, so whichever comes first in the list decides the result.
        if (rangeChecks.Length > 0)
        {
            //Player Check
            foreach (var rangeCheck in rangeChecks)
            {
                if (Vector3.Angle(transform.forward, directionToTarget) < angle / 2)
                {
                    if (rangeCheck.gameObject.CompareTag("Player"))
                    {
                        Debug.Log("Player Check");
                        
                        Vector3 directionToPlayer1 = (aimTarget.transform.position - pos1.transform.position).normalized;
                        Vector3 directionToPlayer2 = (aimTarget.transform.position - pos2.transform.position).normalized;
                        Vector3 directionToPlayer3 = (aimTarget.transform.position - pos3.transform.position).normalized;
                        
                        // Each ray reaches 1 unit past the aim target, so an obstruction up to 1
                        // unit behind the target also blocks that ray.
                        float distanceToPlayer1 = Vector3.Distance(pos1.transform.position, aimTarget.transform.position) + 1;
                        float distanceToPlayer2 = Vector3.Distance(pos2.transform.position, aimTarget.transform.position) + 1;
                        float distanceToPlayer3 = Vector3.Distance(pos3.transform.position, aimTarget.transform.position) + 1;
                        
                        // The player counts as seen if any one of the three rays is unobstructed.
                        if (!Physics.Raycast(pos1.transform.position, directionToPlayer1, distanceToPlayer1, obstructionMask) || !Physics.Raycast(pos2.transform.position, directionToPlayer2, distanceToPlayer2, obstructionMask) || !Physics.Raycast(pos3.transform.position, directionToPlayer3, distanceToPlayer3, obstructionMask))
                        {
                            if (rangeCheck.gameObject.CompareTag("Player"))
                            {
                                canSeePlayer = true;
                                target = GameObject.FindWithTag("Player").transform;
                                // The result is the shortest of the three ray lengths, including
                                // the added 1. For example, lengths 7, 8 and 9 give 7, and 7 / 3 ≈
                                // 2.33 yields detection level 4.
                                distanceToPlayer = Mathf.Min(distanceToPlayer1, distanceToPlayer2);
                                distanceToPlayer = Mathf.Min(distanceToPlayer, distanceToPlayer3); //the closest collider
                                return; 
                            } 
                        }
                        
                    }
                }
                    
                //Corpse Check
                Vector3 directionToCorpse = (rangeCheck.transform.position - pos2.transform.position).normalized;

                if (Vector3.Angle(transform.forward, directionToCorpse) < angle / 2)
                {
                    if (rangeCheck.gameObject.CompareTag("Corpse"))
                    {
                        Debug.Log("Corpse Check");
                        // As with the player rays, the corpse ray extends 1 unit beyond the
                        // corpse.
                        float distanceToCorpse = Vector3.Distance(pos2.transform.position, rangeCheck.transform.position) + 1;
                        
                        if (!Physics.Raycast(pos2.transform.position, directionToCorpse, distanceToCorpse, obstructionMask))
                        {
                            if (rangeCheck.gameObject.CompareTag("Corpse"))
                            {
                                canSeeCorpse = true;
                                canSeePlayer = false; // The player was not seen before this corpse.
                                return;
                            }
                        }
                    }
                }
            }
                // Reached when no collider in range produced a sighting.
                canSeePlayer = false;
                canSeeCorpse = false;
                return;   
        }
        // Reached when nothing on targetMask is within radius.
        canSeePlayer = false;
        canSeeCorpse = false;
        return;
    }

    private void DetectionLevelCalculator()
    {
        // Resetting every step keeps the level at 0 whenever the player is not seen.
        detectionLevel = 0;
        
        if (canSeePlayer)
        {
            // Dividing by 3 gives bands of 3 units each: 15 or more gives 1, 12 to 15 gives 2, 9
            // to 12 gives 3, 6 to 9 gives 4, under 6 gives 5.
            float calculatedDistanceFromPlayer = distanceToPlayer / 3;
            
            // distanceToPlayer already includes the added unit, so a player 5 units from the
            // nearest ray origin gives 6 / 3 = 2, which is level 4.
            if (calculatedDistanceFromPlayer >= 5)
            {
                //Cant See
                detectionLevel = 1;
                return;
            }
            else if (calculatedDistanceFromPlayer >= 4)
            {
                //Faint
                detectionLevel = 2;
                return;
            }
            else if (calculatedDistanceFromPlayer >= 3)
            {
                //Suspecting
                detectionLevel = 3;
                return;
            }
            else if (calculatedDistanceFromPlayer >= 2)
            {
                //Spotted
                detectionLevel = 4;
                return;
            }
            else
            {
                //Full Attention
                detectionLevel = 5;
                return;
            }
        }
    }
}
