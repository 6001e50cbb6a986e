/*
 * Keeps a list of tagged cover objects that the owner can reach with a straight ray without
 * another cover in the way. A coroutine waits 0.2 seconds and fills the list with every tagged
 * object. It then rebuilds the list every 0.2 seconds by casting a ray from the owner's position
 * toward each cover.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerFieldOfView : MonoBehaviour
{
    public List<GameObject> availableCovers;
    public string coverTag = "Cover";

    private void Start()
    {
        availableCovers = new List<GameObject>();
        StartCoroutine(FOVRoutine());
    }
    private System.Collections.IEnumerator FOVRoutine()
    {
        WaitForSeconds wait = new WaitForSeconds(0.2f);

        yield return wait;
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
    private void FieldOfViewCheck()
    {
        // Cleared first so each pass reflects only the current scene; covers that were removed or
        // became blocked since the last pass drop out.
        availableCovers.Clear();
        foreach (GameObject cover in GameObject.FindGameObjectsWithTag(coverTag))
        {
            if (cover == null)
            {
                Debug.LogWarning("Cover object is null!");
                continue;
            }

            // The direction need not be normalized because Ray normalizes it, and infinite range
            // lets the ray reach any cover however far away.
            Ray ray = new Ray(origin: transform.position, direction: cover.transform.position - transform.position);
            // Only another cover hit first blocks it; a ray that reaches the cover itself keeps it.
            if (Physics.Raycast(ray: ray, hitInfo: out RaycastHit hit, maxDistance: Mathf.Infinity)
                && hit.transform.CompareTag("Cover") && hit.transform != cover.transform)
            {
                availableCovers.Remove(cover);
            }
            else
            {
                availableCovers.Add(cover);
            }
        }
    }
}
