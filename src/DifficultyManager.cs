/*
 * Has empty Start and Update methods, so it does nothing each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifficultyManager : MonoBehaviour
{
    void Start()
    {

    }


    void Update()
    {
        
    }
}
