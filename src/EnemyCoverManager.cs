/*
 * Every 0.2 seconds, scores the cover objects near this enemy, and on request sends the enemy to
 * the cover that best fits a target point. FindCover first resets every tagged cover. Then, for
 * each collider on targetMask within radius, it stores the collider's distance from the player and
 * its availability as judged from the player's position. MoveToCover, called by EnemyLogicManager,
 * picks the lowest-scoring cover that is available and unclaimed, or already held by this enemy.
 * It then claims that cover and sends the agent there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class EnemyCoverManager : MonoBehaviour
{
    public float radius = 30f;
    public LayerMask targetMask;
    [HideInInspector]
    public Collider[] collidersFound;
    [HideInInspector]
    public GameObject[] allCovers;
    [HideInInspector]
    public NavMeshAgent agent;
    FieldOfView fov;
    GameObject player;
    void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        fov = GetComponent<FieldOfView>();
        player = GameObject.FindWithTag("Player");
        // The tagged cover list is gathered once here, so covers added to the scene later are not
        // reset or chosen.
        allCovers = GameObject.FindGameObjectsWithTag("Cover");
        StartCoroutine(FindCoverRoutine());
        
    }

    IEnumerator FindCoverRoutine()
    {
        WaitForSeconds wait = new WaitForSeconds(0.2f);
        while (true)
        {
            yield return wait;
            FindCover();
        }
    }
    void FindCover()
    {
        // Every collider found is read as a Cover below, so targetMask should contain only cover
        // layers.
        collidersFound = Physics.OverlapSphere(transform.position, radius, targetMask);

        // Each pass starts every cover at distance 100 and unavailable; only covers within radius
        // get real values below.
        for(int i = 0; i < allCovers.Length; i++) // Clear Covers.
        {
            allCovers[i].GetComponent<Cover>().enemyDistancePoint = 100f;
            allCovers[i].GetComponent<Cover>().availableCover = false;
        }

        if (collidersFound.Length != 0)
        {
            for (int i = 0; i < collidersFound.Length; i++)
            {
                collidersFound[i].gameObject.GetComponent<Cover>().enemyDistancePoint =  Vector3.Distance(player.transform.position, collidersFound[i].transform.position);
                Vector3 direction = collidersFound[i].transform.position - player.transform.position;
                RaycastHit coverHit;
                              
                // The ray starts at the player. If its first hit is Cover-tagged, a cover is in
                // the player's view, so this one is marked unavailable; any other first hit marks
                // it available, and no hit leaves it unavailable.
                if (Physics.Raycast(player.transform.position, direction, out coverHit))
                {
                    if (coverHit.collider.CompareTag("Cover"))
                    {
                        collidersFound[i].GetComponent<Cover>().availableCover = false;
                    }
                    else
                    {
                        collidersFound[i].GetComponent<Cover>().availableCover = true;
                    }
                }

            }
        }
        else
        {
            Debug.Log("No Cover Found, You either fucked up or forget to set the Target Mask");
        }
    }

    public void MoveToCover(float targetPoint)
    {
        // The agent turns the enemy only while it cannot shoot; while it can shoot, rotation is
        // left to other code.
        if (fov.availableToShoot)
        {
            agent.updateRotation = false;
        }
        else
        {
            agent.updateRotation = true;
        }
       
        agent.isStopped = false;



        if (allCovers.Length == 0)
        {
            Debug.Log("No covers available.");
            return;
        }
        GameObject bestCover = null;
        float bestPointDifference = float.MaxValue;

        foreach (GameObject coverObject in allCovers)
        {
            Cover cover = coverObject.GetComponent<Cover>();
            if (cover != null && ((cover.availableCover && !cover.currentlyInUse) || cover.currentUser == gameObject)) // If the cover is available or already used by this enemy.
            {
                // With distance point 12, targetPoint 4 and logicPoint 2: (|12 - 4| + 20) / 10 =
                // 2.8. The logicPoint term is the same for every cover in one call, so only the
                // distance gap decides the choice.
                float pointDifference = (Mathf.Abs(cover.enemyDistancePoint - targetPoint) + GetComponent<EnemyLogicManager>().logicPoint *10) / 10; // Calculate the differnce between cover point and enemy point sum it with logic Manager point (multiplied by 10 to extremify it)
                if (pointDifference < bestPointDifference)
                {
                    bestPointDifference = pointDifference;
                    bestCover = coverObject;
                }
            }
        }

        if (bestCover != null)
        {
            Cover bestCoverScript = bestCover.GetComponent<Cover>();
            // Marking the cover in use makes other enemies skip it, while currentUser lets this
            // enemy pick it again on later calls.
            bestCoverScript.currentlyInUse = true;
            bestCoverScript.currentUser = gameObject;
            agent.SetDestination(bestCover.transform.position);

        }
        else
        {
            Debug.Log("No suitable cover found.");
        }
    }



}
