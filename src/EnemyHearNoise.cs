/*
 * Turns a noise amount into a heard level, which EnemyDetector uses to drain its meter.
 */
using UnityEngine;

public class EnemyHearNoise : MonoBehaviour
{
    [Header("Sound")]
    public float hearingLimit = 1f;

    public float noise;
    public float noiseDampener = 0.25f;

    public void HearNoise(float noiseAmount)
    {
        float distance = Vector3.Distance(transform.position, GameObject.FindWithTag("Player").transform.position);

        if (noiseAmount > hearingLimit)
        {
            // Amount 4 heard at distance 8 with dampener 0.25 gives (4 / 8) * 0.25 = 0.125.
            noise = (noiseAmount / distance) * noiseDampener;
        }
        else
        {
            noise = 0;
        }
    }
}
