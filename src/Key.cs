/*
 * When the player touches this trigger, it sets hasKey on the assigned missionONE and destroys the
 * key.
 */
using UnityEngine;

public class Key : MonoBehaviour
{
    public missionONE mission1;
    
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            mission1.hasKey = true;
            Destroy(gameObject);
        }
    }
    
}
