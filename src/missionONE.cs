/*
 * Holds the mission progress flags that Gate, Key and Keypad read or set. Each frame it makes
 * block and block1 solid while the player carries a body, and passable triggers otherwise.
 */
using UnityEngine;

public class missionONE : MonoBehaviour
{
    private CharacterMovementScript cMS;
    public GameObject block;
    public GameObject block1;

    public bool hasKey = false;
    public bool hasCode = false;
    public bool didGenerator = false;
    // Start is called before the first frame update
    void Start()
    {
        cMS = GameObject.FindWithTag("Player").GetComponent<CharacterMovementScript>();
    }

    // Update is called once per frame
    void Update()
    {
        if (cMS.carryingBody)
        {
            block.GetComponent<Collider>().isTrigger = false;
            block1.GetComponent<Collider>().isTrigger = false;
        }
        else
        {
            block.GetComponent<Collider>().isTrigger = true;
            block1.GetComponent<Collider>().isTrigger = true;
        }
    }
}
