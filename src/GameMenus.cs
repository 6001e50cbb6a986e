/*
 * Drives the menu panels and scene loading. Buttons call the public methods: MainMenu loads scene
 * 0 and shows only the main panel, the mission methods load scenes 1 and 2, and Escape in a built
 * player frees the cursor and returns to the main menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameMenus : MonoBehaviour
{
    public GameObject MissionsMenuPanel;
    public GameObject MainMenuPanel;
    public GameObject OptionsMenuPanel;

    private void Start()
    {
        // With vSync off, the frame rate is no longer tied to the display refresh.
        QualitySettings.vSyncCount = 0;
    }

    private void Update()
    {
        CheckQuit();
    }

    private void CheckQuit()
    {
        if (!Application.isEditor && Input.GetKeyDown(KeyCode.Escape))
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            MainMenu();
        }
    }

    public void MainMenu()
    {
        SceneManager.LoadScene(0);
        MainMenuPanel.SetActive(true);
        MissionsMenuPanel.SetActive(false);
        OptionsMenuPanel.SetActive(false);
    }

    public void MissionsMenu()
    {
        MainMenuPanel.SetActive(false);
        MissionsMenuPanel.SetActive(true);
        OptionsMenuPanel.SetActive(false);
    }
    public void OptionsMenu()
    {
        MainMenuPanel.SetActive(false);
        MissionsMenuPanel.SetActive(false);
        OptionsMenuPanel.SetActive(true);
    }

    public void Mission0()
    {
        SceneManager.LoadScene(1);
    }

    public void Mission1()
    {
        SceneManager.LoadScene(2);
    }

    public void Quit()
    {
        Application.Quit();
    }
}
