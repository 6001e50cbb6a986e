/*
 * Checks a typed PIN against the code PinMaker generated. Buttons append digits through Number,
 * Clear empties the display and Enter compares. While the keypad is active the cursor is free and
 * PlayerCamera is disabled, and disabling the keypad reverses this. A correct entry sets hasCode,
 * lights correctLight and destroys this object.
 */
using System.Linq;
using TMPro;
using UnityEngine;

public class Keypad : MonoBehaviour
{
    public TextMeshProUGUI Numbers;
    public string answer;
    public GameObject pinMaker;
    public GameObject correctLight;
    public missionONE mission;
    private bool correct = false;

    private void Awake()
    {
        Numbers.text = "";
        // Each digit becomes text and the digits are joined; for example, pinCode {3,1,2} gives
        // "312". pinCode must already be filled when this runs.
        answer = string.Join("", pinMaker.GetComponent<PinMaker>().pinCode.Select(num => num.ToString()));
    }

    private void OnEnable()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        GameObject.FindWithTag("MainCamera").GetComponent<PlayerCamera>().enabled = false;
    }

    private void OnDisable()
    {
        GameObject.FindWithTag("MainCamera").GetComponent<PlayerCamera>().enabled = true;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    public void Number(int number)
    {
        Numbers.text += number.ToString();
    }

    public void Enter()
    {
        if (Numbers.text == answer)
        {
            Debug.Log("Correct Answer");
            correct = true;
            correctLight.SetActive(true);
            mission.hasCode = true;
        }
        else
        {
            Debug.Log("False Answer " + Numbers.text);
        }

        if (correct)
        {
            Destroy(gameObject);
        }
        
        
        
    }

    public void Clear()
    {
        Numbers.text = "";
    }
}
