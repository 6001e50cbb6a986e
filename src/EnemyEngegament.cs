/*
 * While enabled, drives the agent toward the player until it is within engagementDistance. After
 * engagementTime seconds it stops the agent and raises finishedEngaging for EnemyLogicManager.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyEngegament : MonoBehaviour
{
    public float engagementDistance = 5f;
    public float engagementTime = Mathf.Infinity;
    [HideInInspector]
    public bool finishedEngaging = false;
    bool isEngaging;
    float engageTimer;
    GameObject player;
    NavMeshAgent agent;
   
    private void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        player = GameObject.FindWithTag("Player");
    }

    void Update()
    {
        // The timer is loaded from engagementTime only when an engagement starts. A value changed
        // mid-engagement by EnemyLogicManager therefore applies to the next one, which begins on
        // the frame after this one ends or after re-enabling.
        if (!isEngaging)
        {
            isEngaging = true;
            engageTimer = engagementTime;
        }

        if (isEngaging)
        {
            MoveTowardsEnemy();

            engageTimer -= Time.deltaTime;
            if(engageTimer <= 0f)
            {
                StopEngagement();
            }
        }
    }
    private void OnDisable()
    {
        isEngaging = false; // The next enable starts a fresh engagement.
    }

    void MoveTowardsEnemy()
    {
        if (Vector3.Distance(transform.position, player.transform.position) > engagementDistance)
        {
            agent.isStopped = false;
            agent.SetDestination(player.transform.position);
        }
        else
        {
            agent.isStopped = true;
        }
    }

    void StopEngagement()
    {
        agent.isStopped = true;
        finishedEngaging = true;
        isEngaging = false;
    }
}
