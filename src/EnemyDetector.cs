/*
 * Runs a detection meter that starts at enemyDetectionTime and changes only while the player is
 * undetected. Heard noise and sight of the player lower it, and sight is scaled by FieldOfView's
 * detectionLevel. The meter recovers when the player is unseen and the noise is below
 * noiseDampener. At zero or below the player counts as detected; a base alert or a hit also forces
 * detection.
 */
using UnityEngine;

public class EnemyDetector : MonoBehaviour
{
    [SerializeField]
    float enemyDetectionTime = 5f;
    public float lookTime = 4.5f;
    FieldOfView FOV;
    [HideInInspector]
    public bool playerDetected;
    [HideInInspector]
    public float currentDetectionTime;
    private CharacterMovementScript cMS;
    private EnemyHearNoise hN;

    // Start is called before the first frame update
    void Start()
    {
        FOV = GetComponent<FieldOfView>();
        hN = GetComponent<EnemyHearNoise>();
        cMS = GameObject.FindWithTag("Player").GetComponent<CharacterMovementScript>();
        currentDetectionTime = enemyDetectionTime;
    }

    // Update is called once per frame
    void Update()
    {
        Detection();

        if (cMS.BaseAlerted)
        {
            playerDetected = true;
        }
    }

    void Detection()
    {
       if (hN.noise > 0 && !playerDetected)
        {
            currentDetectionTime -= Time.deltaTime * hN.noise;
        }
        if (FOV.canSeePlayer && !playerDetected)
        {
            currentDetectionTime -= Time.deltaTime * FOV.detectionLevel;
        }
        else if(!FOV.canSeePlayer && currentDetectionTime < enemyDetectionTime && !playerDetected && hN.noise < hN.noiseDampener)
        {
            // Recovery is deltaTime * 5 / 2.5 = 2 units per second, so the 5-second meter refills
            // from 0 in 2.5 seconds.
            currentDetectionTime += Time.deltaTime * 5/2.5f;
        }
        // Every change above is skipped while detected, so the meter stays at or below zero and
        // detection holds.
        if (currentDetectionTime <= 0)
        {
            playerDetected = true;
        }
        else
        {
            playerDetected = false;
        }
    }
    public void ShotDetection()
    {
        currentDetectionTime = -1f; // Being shot detects the player at once.
    }
}
