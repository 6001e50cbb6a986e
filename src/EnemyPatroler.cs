/*
 * Moves the agent between destinations, pausing at each. In path mode it heads for the target
 * waypoint at currentTarget; in area mode it picks random reachable points within walkRadius.
 * onTarget gates each new destination, and the cooldown counts down only while it is set. Path
 * mode wins when both flags are set. EnemyInvestigator and EnemyLogicManager stop the agent and
 * toggle this component around investigations.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyPatroler : MonoBehaviour
{



    [Header("Patrol Mode")]

    public bool isPathPatrolling; // Predetermined Targets.

    public bool isAreaPatrolling; // Enemy deside which point it wants to go.

    int walkRadius = 300;

    [Header("Target Info")]

    public GameObject[] target; // Used if path patrolling is active.

    public int currentTarget; // Cycles targets.

    [HideInInspector]
    public bool onTarget = true; // Is AI arrived at it's destination.

    [HideInInspector]
    public NavMeshAgent agent;

    #region Cooldown 

    [Header("CoolDown")]
    public float maxCooldownTime = 3;   // Time For Cooldown before new destination. 
    public float minCooldownTime = 1;   // Time For Cooldown before new destination. 
    float cooldownTimer;                // For determining the time for roling the time.
    bool once = true;  
    [HideInInspector]
    public float currentCooldownTimer;

    #endregion
    void Start()
    {
        agent = GetComponent<NavMeshAgent>();


    }


    void Update()
    {
        Patrol();
    }

    void Patrol()
    {
        if (isPathPatrolling)
        {
            StrictPatrolling();
        }
        else if (isAreaPatrolling)
        {
            AreaPatrolling();
        }
    }

    void StrictPatrolling()
    {
        if (target.Length != 0)
        {
            // The pause counts down only while waiting at a target.
            if (currentCooldownTimer > 0 && onTarget)
            {
                currentCooldownTimer -= Time.deltaTime;
            }


            if (onTarget && currentCooldownTimer <= 0)
            {
                if (currentTarget >= target.Length) // If last target, go to first target.
                {
                    currentTarget = 0;
                    agent.SetDestination(target[currentTarget].transform.position);

                }
                agent.SetDestination(target[currentTarget].transform.position);
                currentCooldownTimer = cooldownTimer;
                onTarget = false;
            }
        }

    }
    void AreaPatrolling()
    {
        if (currentCooldownTimer > 0 && onTarget)
        {
            currentCooldownTimer -= Time.deltaTime;
        }
        // A random point within walkRadius of the enemy is drawn every frame, but it is used only
        // when the cooldown has run out and the enemy is on target.
        Vector3 randomDirection = Random.insideUnitSphere * walkRadius;
        randomDirection += transform.position;
        NavMeshHit hit;
        
        if (currentCooldownTimer <= 0)
        {
            // SamplePosition finds the nearest navmesh position within walkRadius of that point.
            // Area mask 1 keeps the search to the first navmesh area.
            if (NavMesh.SamplePosition(randomDirection, out hit, walkRadius, 1))
            {
                if (onTarget)
                {
                    agent.SetDestination(hit.position);
                    
                    currentCooldownTimer = cooldownTimer;
                    onTarget = false;
                    // once lets the next arrival roll a fresh pause.
                    once = true;
                }

            }
        }

        if (!agent.pathPending)
        {
            if (agent.remainingDistance <= agent.stoppingDistance)
            {
                if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f)
                {
                    onTarget = true;
                    if (once)
                    {
                        // The pause rolled at one arrival becomes currentCooldownTimer when the
                        // next destination is set, so it is waited out at the following arrival.
                        // The first two destinations are therefore picked without a pause;
                        // defaults give waits between 1 and 3 seconds.
                        cooldownTimer = Random.Range(minCooldownTime, maxCooldownTime);
                    }
                  
                    once = false;
                }
            }
        }

    }

}
