/*
 * Each time it is enabled, counts down alertTime seconds while the detection light brightens from
 * 0 to 1. From the moment the timer reaches zero it sets the player's BaseAlerted flag every
 * frame.
 */
using UnityEngine;

public class EnemyAlert : MonoBehaviour
{
    public float alertTime = 5f;
    public GameObject detectionLight;
    private CharacterMovementScript cMS;
    private float currentAlertTimer;
    void Start()
    {
        cMS = GameObject.FindGameObjectWithTag("Player").GetComponent<CharacterMovementScript>();
    }

    private void OnEnable()
    {
        currentAlertTimer = alertTime;
        detectionLight.GetComponent<Light>().intensity = 0;
    }

    // Update is called once per frame
    void Update()
    {
        currentAlertTimer -= Time.deltaTime;

        if (currentAlertTimer <= 0)
        {
            AlertBase();
            currentAlertTimer = 0;
        }
        // With alertTime 5 and 2 seconds left, intensity is 1 - 2/5 = 0.6; at zero time left it is
        // 1.
        detectionLight.GetComponent<Light>().intensity =  Mathf.Clamp01(1-(currentAlertTimer /alertTime));
    }

    void AlertBase()
    {
        cMS.BaseAlerted = true;
    }
}
