/*
 * Paints each room a random color from colors and records one PIN digit per room, equal to the
 * color's index plus one. For example, with three colors a room painted colors[2] contributes 3,
 * so digits range from 1 to colors.Length.
 */
using UnityEngine;

public class PinMaker : MonoBehaviour
{
    public GameObject[] rooms;
    public Color[] colors;
   
    private Renderer[] roomRenderers;
   
    public int[] pinCode;

    private void Awake()
    {
        roomRenderers = new Renderer[rooms.Length];

        pinCode = new int[rooms.Length];
            
        for (int i = 0; i < rooms.Length; i++)
        {
            roomRenderers[i] = rooms[i].GetComponent<Renderer>();
        }

        for (int i = 0; i < rooms.Length; i++)
        {
            int randomIndex = Random.Range(0, colors.Length);
            roomRenderers[i].material.color = colors[randomIndex];
                
            pinCode[i] = randomIndex + 1;
        }
        Debug.Log("Pin Code: " + string.Join("", pinCode));
    }
}
