/*
 * Sends the enemy to a random point inside an investigation area spawned at a given position. Once
 * the agent has stopped there, the area is removed and the investigation is marked complete. When
 * path patrolling, the agent resumes toward the current waypoint two seconds after arriving.
 * EnemyLogicManager starts investigations and waits on investigationCompleted before re-enabling
 * patrol.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class EnemyInvestigator : MonoBehaviour
{
    public GameObject InvestigationArea;
    public float Scale = 5f;
    public float investigationTime = 2f;
    NavMeshAgent agent;
    Vector3 investigationPoint;
    [HideInInspector]
    public bool investigationCompleted = true;
    GameObject currentArea;
    bool isInvestigating;
    void Start()
    {
        agent = GetComponentInParent<NavMeshAgent>();

    }
    void Update()
    {
        if (isInvestigating && !investigationCompleted)
        {
            // Arrival needs all three: no path still being computed, remaining distance within
            // stopping distance, and either no path left or zero velocity.
            if (!agent.pathPending)
            {
                if (agent.remainingDistance <= agent.stoppingDistance)
                {
                    if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f)
                    {

                        investigationCompleted = true;
                        if (currentArea != null)
                        {
                            Destroy(currentArea);
                        }
                        EnemyPatroler ep = gameObject.GetComponent<EnemyPatroler>();
                        if (ep.isPathPatrolling)
                        {
                            StartCoroutine(ResumePatrolAfterDelay(ep));
                        }
                    }
                }
            }
        }
    }

    public void Investigate(Transform areaTransform)
    {
        investigationCompleted = false;
        isInvestigating = true;
        // Only one area exists per enemy; a new investigation replaces the previous one.
        if (currentArea != null)
        {
            Destroy(currentArea);
        }
        currentArea = Instantiate(InvestigationArea, areaTransform.position, Quaternion.identity);
        // Height is fixed at 2, so only the horizontal size follows Scale.
        currentArea.transform.localScale = new Vector3(Scale, 2, Scale);
        Bounds areaBounds = currentArea.GetComponent<Collider>().bounds;

        // The point lies on the lowest y of the area's collider bounds, at a random x and z inside
        // them.
        investigationPoint = new Vector3(UnityEngine.Random.Range(areaBounds.min.x, areaBounds.max.x), areaBounds.min.y, UnityEngine.Random.Range(areaBounds.min.z, areaBounds.max.z));



        agent.SetDestination(investigationPoint);
    }

    /// <summary>
    /// EnemyLogicManager disables this component once combat starts, and this removes any area left
    /// behind.
    /// </summary>
    private void OnDisable()
    {
        Destroy(currentArea);
    }
    IEnumerator ResumePatrolAfterDelay(EnemyPatroler ep)
    {
        yield return new WaitForSeconds(2f);
        Debug.Log("Stop and move");
        agent.isStopped = false;
        // Resumes toward the waypoint still to be reached, wrapping to 0 past the last one.
        agent.SetDestination(ep.target[ep.currentTarget % ep.target.Length].transform.position);
    }
}
