/*
 * While the player stays in the trigger and holds E, every object in securityObjects is
 * deactivated and the button's material turns red. Later frames simply repeat this.
 */
using UnityEngine;

public class Generator : MonoBehaviour
{
    public GameObject button;
    public GameObject[] securityObjects;

    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player" && Input.GetKey(KeyCode.E))
        {
            for (int i = 0; i < securityObjects.Length; i++)
            {
                securityObjects[i].SetActive(false);
            }
            Debug.Log("Generator Disabled!!!");
            button.GetComponent<Renderer>().material.color = Color.red;
        }
    }
}
