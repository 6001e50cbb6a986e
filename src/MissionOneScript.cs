/*
 * Loads the scene at build index 2, replacing the current scene, whenever Mission1 is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MissionOneScript : MonoBehaviour
{
    public void Mission1()
    {
        SceneManager.LoadScene(2);
    }
}
