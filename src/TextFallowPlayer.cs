using UnityEngine;

public class TextFallowPlayer : MonoBehaviour
{
    private Transform cam;
    
    // Start is called before the first frame update
    void Start()
    {
        cam = GameObject.FindWithTag("MainCamera").transform;
    }

    // Update is called once per frame
    void Update()
    {
        // The direction runs from the camera to the text, so LookRotation turns the text's forward
        // away from the viewer and it reads correctly; zeroing y keeps it upright.
        Vector3 faceDirection = transform.position - cam.position;
        faceDirection.y = 0;
        Quaternion newRotation = Quaternion.LookRotation(faceDirection);
        // Turns at up to 3000 degrees per second, which is close to snapping.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, newRotation, Time.deltaTime * 3000);
    }
}
