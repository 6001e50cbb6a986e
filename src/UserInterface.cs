/*
 * Drives a HUD that tints the crosshair dot by onTarget and shows a detection meter. The meter
 * fades in and turns toward the enemy with the lowest detection time. The Detected object is
 * switched on once the player's BaseAlerted flag is set. Each frame the three steps run in a fixed
 * order. EnemyDetectionAnimationLogic updates lowestDetection and lowestEnemy after Detection has
 * read them, so the meter shows values from the previous frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UserInterface : MonoBehaviour
{

    [Header("Crosshair")]
    public GameObject crossHairDot;
    [HideInInspector] public bool onTarget;
    public Color32 hit;
    public Color32 noHit;

    [Header("Detection")]
    public GameObject detectionMeter;

    private GameObject cam;
    private GameObject player;
    private List<GameObject> enemiesDetecting = new List<GameObject>();

    private int EnemyCount;
    /// <summary>
    /// Holds the detection time of the tracked enemy; 5 means no enemy is detecting, and the meter
    /// only appears below 4.9.
    /// </summary>
    private float lowestDetection = 5;
    private GameObject lowestEnemy;
    public GameObject Detected;
    void Start()
    {
        cam = GameObject.FindWithTag("MainCamera");
        player = GameObject.FindWithTag("Player");
    }
    void Update()
    {
        Crosshair();
        Detection();
        EnemyDetectionAnimationLogic();
    }
    void Crosshair()
    {
        crossHairDot.GetComponent<Image>().color = onTarget ? hit : noHit;
    }

    void Detection()
    {
        if (lowestDetection < 4.9 && !player.GetComponent<CharacterMovementScript>().BaseAlerted)
        {
            detectionMeter.SetActive(true);
            // Alpha scales inversely with detection time: 5 gives 0, 2 gives 153, 0 and below give
            // fully opaque 255.
            detectionMeter.GetComponent<Image>().color = new Color32(255, 255, 255, (byte)(255 - (Mathf.Max(lowestDetection, 0) * 51)));
            if (lowestEnemy != null)
            {
                Vector3 dir = lowestEnemy.transform.position - cam.transform.position;
                // Flattening the direction to the horizontal plane makes the angle a pure yaw
                // around world up, so camera pitch does not skew the meter.
                dir.y = 0;
                dir.Normalize();

                float angleRotation = Vector3.SignedAngle(cam.transform.forward, dir, Vector3.up);

                // The angle is negated because a positive UI z rotation is counterclockwise, while
                // SignedAngle around up is positive for turns to the right; an enemy 90 degrees to
                // the right gives -90, rotating the meter clockwise.
                detectionMeter.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, -angleRotation);
            }
        }
        else
        {
            detectionMeter.SetActive(false);
        }

        // Detected is only switched on here and never switched off.
        if (GameObject.FindWithTag("Player").GetComponent<CharacterMovementScript>().BaseAlerted == true)
        {
            Detected.SetActive(true);
        }
    }

    void EnemyDetectionAnimationLogic()
    {
        // The count only decides whether lowestDetection falls back to 5; the tag lookup then runs
        // a second time for the loop.
        EnemyCount = GameObject.FindGameObjectsWithTag("Enemy").Length;
        if (EnemyCount > 0)
        {
            foreach (GameObject Enemy in GameObject.FindGameObjectsWithTag("Enemy"))
            {
                EnemyDetector eD = Enemy.GetComponent<EnemyDetector>();
                // An enemy at 5 or more is not detecting the player and leaves the tracked list.
                if (eD.currentDetectionTime < 5)
                {
                    if(enemiesDetecting.Contains(Enemy) == false)
                    {
                        enemiesDetecting.Add(Enemy);
                    }
                    // lowestDetection follows the tracked enemy up and down and drops to any lower
                    // one; it resets to 5 when the tracked enemy climbs above 4.95 or no enemies remain.
                    if (eD.currentDetectionTime < lowestDetection || Enemy == lowestEnemy)
                    {
                        lowestDetection = eD.currentDetectionTime;
                        lowestEnemy = Enemy;
                    }
                }
                else
                {
                    enemiesDetecting.Remove(Enemy);
                }
            }
            if(lowestEnemy != null && lowestEnemy.GetComponent<EnemyDetector>().currentDetectionTime > 4.95)
            {
                lowestDetection = 5;
            }
            // A destroyed tracked enemy compares equal to null in Unity, which also resets the
            // meter value.
            if(lowestEnemy == null)
            {
                lowestDetection = 5;
            }
        }
        else
        {
            lowestDetection = 5;
        }

    }
}
