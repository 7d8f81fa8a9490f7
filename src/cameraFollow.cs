using UnityEngine;

public class cameraFollow : MonoBehaviour
{
    public Transform target;
    
    private Vector3 offset;
    
    void Awake()
    {
        Application.targetFrameRate=60;
    }
    // Use this for initialization
    void Start()
    {
        // The offset is taken from the scene placement, and the camera keeps it without rotating.
        offset = target.position - transform.position;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // LateUpdate runs after the target has moved this frame.
        transform.position = target.position - offset;
    }
}
