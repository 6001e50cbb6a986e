/*
 * Slides the gate's first child between its starting position and openPosition at speed units per
 * second. Update moves it toward openPosition while isOpening is set and back otherwise. The
 * player entering the trigger sets isOpening when the missionONE flags satisfy needsKey and
 * needsCode, and leaving clears it.
 */
using UnityEngine;

public class Gate : MonoBehaviour
{
    private Vector3 closePosition;
    public float speed = 5f;
    private GameObject gate;

    private bool isOpening = false;

    /// <summary>
    /// A world-space position, compared against the child's transform.position.
    /// </summary>
    public Vector3 openPosition;

    public missionONE missionScript;
    public bool needsKey;
    public bool needsCode;
    private void Start()
    {
        gate = transform.GetChild(0).gameObject;
        closePosition = gate.transform.position;
    }

    private void Update()
    {
        if (isOpening)
        {
            OpenGate();
        }
        else
        {
            CloseGate();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // A gate that does not need the key passes this test without it. For example, with
            // needsKey false and needsCode true, the gate opens only once hasCode is set.
            bool hasKey = !needsKey || missionScript.hasKey;
            bool hasCode = !needsCode || missionScript.hasCode;

            if (hasKey && hasCode)
            {
                isOpening = true;
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            isOpening = false;
        }
    }

    private void OpenGate()
    {
        if (Vector3.Distance(gate.transform.position, openPosition) > 0.01f)
        {
            gate.transform.position = Vector3.MoveTowards(gate.transform.position, openPosition, speed * Time.deltaTime);
        }
    }

    private void CloseGate()
    {
        if (Vector3.Distance(gate.transform.position, closePosition) > 0.01f)
        {
            gate.transform.position = Vector3.MoveTowards(gate.transform.position, closePosition, speed * Time.deltaTime);
        }
    }
}
