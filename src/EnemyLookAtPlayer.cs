using UnityEngine;

public class EnemyLookAtPlayer : MonoBehaviour
{
    public float lookingSpeed = 5f;
    GameObject player;
    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindWithTag("Player");
    }

    // Update is called once per frame
    void Update()
    {
        Quaternion lookRotation = Quaternion.LookRotation(player.transform.position - transform.position, Vector3.up);
        // lookingSpeed is degrees per frame, not per second, so turn speed follows frame rate.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, lookRotation, lookingSpeed);
    }
}
