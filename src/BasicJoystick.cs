/*
 * Turns a held mouse or primary-pointer drag, read through ControlFreak2, into a smoothed yaw that
 * faces the drag direction. Update records where the drag started. Once the pointer has moved at
 * least threshold pixels on either axis from the last accepted point, Update stores that delta in
 * dir and calls Rotator. Rotator eases target's localRotation toward a look rotation on the XZ
 * plane. Every frame, this object's localRotation then eases toward target's, so turning is
 * smoothed twice. threshold stays 0 until Start runs calculateThreshold.
 */
using UnityEngine;
using ControlFreak2;
 
 public class BasicJoystick : MonoBehaviour {
 	 
  [Range(0f, 5f)]
  public float smoothness;
  
    public Transform target;

    Vector2 lastTouchPosition;    // Touch position last frame
    Vector2 currentTouchPosition; // Touch position this frame

    int touchCount = 0; // Number of touches this frame
    int lastTouchCount = 0; // Number of touches last frame

    Vector2 dir = Vector2.zero;
    float threshold = 0.0f;
    
    public float defaultThreshold = 1.0f;
    float defaultDpi = 80.0f;        


  void Start(){
  calculateThreshold();
  }
  void Update(){
        touchCount = CF2Input.GetMouseButton(0) ? 1 : 0;
        if (CF2Input.GetMouseButton (0)){
            // On the first held frame, the start point is reset to the current position, so the
            // gap since the previous drag is not read as movement.
            if (lastTouchCount == 0)
            {
                lastTouchPosition = new Vector2 ( CF2Input.mousePosition.x,  CF2Input.mousePosition.y);
            }
 
            // Get the touch position
            currentTouchPosition = new Vector2( CF2Input.mousePosition.x,  CF2Input.mousePosition.y);
                
            // Rotating only occurs while the difference between the last and the current
            // touch position reaches the threshold.
            if (Mathf.Abs( currentTouchPosition.x - lastTouchPosition.x) >= threshold || Mathf.Abs( currentTouchPosition.y - lastTouchPosition.y) >= threshold)
            {
                float dirVal = currentTouchPosition.x - lastTouchPosition.x;
                float forwardVal = currentTouchPosition.y - lastTouchPosition.y;
                dir = new Vector2 (dirVal, forwardVal);
                // The reference point only moves when the threshold is crossed, so small moves add
                // up until together they pass it.
                lastTouchPosition = currentTouchPosition;
                    Rotator ();
            }
        }
 
        // The interpolation fraction is smoothness * deltaTime: smoothness 3 at 60 fps gives 0.05
        // per frame, and smoothness 0 freezes rotation.
        transform.localRotation = Quaternion.Slerp(transform.localRotation, target.localRotation, smoothness * Time.deltaTime);
 
        lastTouchCount = touchCount;
  }
 
  private void Rotator (){
        if (dir != Vector2.zero) {
            float dirVal = dir.x;
            float forwardVal = dir.y;
 
            float rot = Mathf.Atan2 (forwardVal, dirVal);
            // Each axis is scaled by the absolute cosine or sine of the drag angle, which
            // stretches the dominant axis. A delta of (3,4) has cos 0.6 and sin 0.8, so it becomes
            // (1.8,3.2).
            dirVal = dirVal * Mathf.Abs (Mathf.Cos (rot));
            forwardVal = forwardVal * Mathf.Abs (Mathf.Sin (rot));
 
            // Adding to the position and then subtracting it leaves relativeDir equal to (dirVal,
            // 0, forwardVal), which keeps the look rotation flat.
            Vector3 direction = transform.position;
            direction.x += dirVal;
            direction.z += forwardVal;
 
            Vector3 relativeDir = direction - transform.position;
 
            if (relativeDir != Vector3.zero) {
                target.localRotation = Quaternion.Slerp (target.localRotation,
                Quaternion.LookRotation (relativeDir), smoothness * Time.deltaTime);
            }
        }
  }
  
  /// <summary>
  /// In, Out and InOut map k from 0 to 1 onto 0 to 1 along cosine or sine curves. For example,
  /// In(0.5) = 1 - cos(π/4) ≈ 0.293.
  /// </summary>
  public float In (float k) {   
           return 1f - Mathf.Cos(k * Mathf.PI / 2 );       
            }
 
    public float Out (float k) {
           return Mathf.Sin(k * Mathf.PI / 2);       
            }
 
    public float InOut ( float k){
           return 0.5f* ( 1f- Mathf.Cos(Mathf.PI*k));        
            }
    
    void calculateThreshold()
    {
        // The pixel threshold scales with screen density against an 80 dpi base: at 160 dpi with
        // defaultThreshold 1 it is 2 pixels.
        threshold = ControlFreak2.CFScreen.dpi / defaultDpi * defaultThreshold;
    }
    
  
  }
