/*
 * Checks once a second whether this cover can be seen from the main camera. It casts a ray from
 * the camera toward the cover, limited to collisionLayer, ignoring triggers and reaching 100
 * units. If that ray first hits the cover itself, the cover is marked unavailable; if something
 * else is hit first, or nothing is hit, it is marked available. EnemyCoverManager also writes
 * these fields on every cover.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Cover : MonoBehaviour
{
    public bool availableCover;
    public bool currentlyInUse;
    public float enemyDistancePoint = 10000f;

    private Camera Cam;
    public LayerMask collisionLayer;
    [HideInInspector]
    public GameObject currentUser;

    // Start is called before the first frame update
    void Start()
    {
        // The coroutine waits a second before its first check, so Cam is assigned below before
        // CoverAvailabilityChecker reads it.
        StartCoroutine(AvailableCoverRoutine());
        Cam = Camera.main;
        availableCover = false;
    }

    
    IEnumerator AvailableCoverRoutine()
    {
        while(true)
        {
            yield return new WaitForSeconds(1f);

            CoverAvailabilityChecker(); 
        }
    }
    void CoverAvailabilityChecker()
    {
        Vector3 direction = (gameObject.transform.position - Cam.transform.position).normalized; // Direction from the camera to the cover as RayDirection
        RaycastHit hit;

        if (Physics.Raycast(new Ray(Cam.transform.position, direction), out hit, 100, collisionLayer, QueryTriggerInteraction.Ignore))
        {
            if (hit.collider.gameObject == gameObject)
            {
                availableCover = false;
                return;
            }
            availableCover = true;
        }
        else
        {
            availableCover = true;
        }
    }

}
