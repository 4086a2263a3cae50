/*
 * Orbit camera for the garage view. A one-pointer drag that began on the collider named Main
 * pitches the camera and spins UIController's turntable, and a two-finger pinch changes a zoom
 * offset. Both paths end in Move, which rebuilds the camera's rotation and position around target
 * and picks a near clip plane. Input is ignored while the pointer is over an EventSystem object,
 * though a release still ends the drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MouseRotate : MonoBehaviour 
{
    public Transform target;
    public float distance = 5.0f;
    public float xSpeed = 120.0f;
    public float ySpeed = 120.0f;
    public float yMinLimit = -20f;
    public float yMaxLimit = 80f;
    public float distanceMin = .5f;
    public float distanceMax = 15f;
    public Vector2 startPosition;
    public float yOffset = 0.1f;
    public float distanceOffsetMin = 0.0f;
    public float distanceOffsetMax;
    public float distanceOffset = 0.0f;
    /// <summary>
    /// The camera-to-target distance measured in Start; zoom is kept as an offset from it.
    /// </summary>
    private float initialDistance;
    public Camera myCamera;
    
    private float x = 0.0f; 
    private float y = 0.0F; 
    private bool wasDoubleTouching = false;
    /// <summary>
    /// True from a press that began on Main until the mouse button or first touch is released.
    /// </summary>
    private bool mainCollider = false;
    
    void Start () 
    {
        Vector3 angles = transform.eulerAngles;
        x = 0f;
        y = angles.x;
        distance = Vector3.Distance(transform.position, target.position);
        initialDistance = Vector3.Distance(transform.position, target.position);
        // Turns the absolute distanceMin and distanceMax into offset limits relative to the
        // starting distance. For example, start 5, min 0.5 and max 15 give offsets from -4.5 to
        // 10.
        distanceOffsetMin = distanceMin - distance;
        distanceOffsetMax = distanceMax - distance;
        myCamera = this.gameObject.GetComponent<Camera>();
        
        Move();
    }
    
    void LateUpdate () 
    {
        if (Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended)) {
            mainCollider = false;
        }
        if (EventSystem.current.IsPointerOverGameObject()) {
            return;
        }

        //Zoom
        if (wasDoubleTouching && Input.touchCount < 2) {
            startPosition = Vector2.zero;
            wasDoubleTouching = false;
        }
        if (Input.touchCount == 2) {
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);
                            
            Vector2 touch0PrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touch1PrevPos = touchOne.position - touchOne.deltaPosition;
            
            float prevTouchDeltaMag = (touch0PrevPos - touch1PrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
            
            // Fingers moving apart make the difference negative and shrink the offset, so the
            // camera moves in. The change is scaled by 0.01 per pixel.
            float deltaMagnitudeDiff = (prevTouchDeltaMag - touchDeltaMag) * 0.01f;
            distanceOffset = Mathf.Clamp(distanceOffset+deltaMagnitudeDiff, distanceOffsetMin, distanceOffsetMax); 

            if (Input.GetTouch(1).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Moved) {
                Move();
            }
            startPosition = Vector2.zero;
            wasDoubleTouching = true;
        }

        RaycastHit hit = new RaycastHit();
        
        // The ray comes from the UI camera at the mouse position and reaches 100 units. It must
        // hit Main for a drag to count.
        Ray ray = UIController.Instance.uiCamera.ScreenPointToRay (Input.mousePosition);
        
        if (Physics.Raycast(ray, out hit, 100.0f)) {
            Vector2 pointerPosition;
            if(Input.touchCount>0) {
                pointerPosition = Input.GetTouch(0).position;
            } else {
                pointerPosition = Input.mousePosition;
            }

            if (hit.collider.gameObject.name == "Main") {
                if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)) {
                    mainCollider = true;
                }

                if (target) {
                    if (Input.touchCount == 1 || Input.GetMouseButton(0)) {
                        if (mainCollider) {
                            if (Input.GetMouseButton(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved)) {
                                // A move of 200 pixels or more in one frame is not applied;
                                // startPosition is only re-seeded to the pointer, so the view does
                                // not jump after a gap.
                                if (Vector2.Distance(startPosition, pointerPosition) < 200f) {
                                    // x is a one-off turntable yaw, scaled by distance so farther
                                    // views spin more per pixel, while y accumulates pitch.
                                    x = -((pointerPosition.x - startPosition.x) * 0.02f * xSpeed * distance * 0.02f);
                                    y -= (pointerPosition.y - startPosition.y) * 0.02f * ySpeed * 0.02f;

                                    startPosition = pointerPosition;
                                    Move();
                                    return;
                                }
                            }
                            startPosition = pointerPosition;
                        }
                    } 
                }
            }
        }
    }
    
    void Move() {
        y = ClampAngle(y, yMinLimit, yMaxLimit);
        // Yaw is fixed at 180 degrees, so horizontal drags turn the turntable rather than the
        // camera.
        Quaternion rotation = Quaternion.Euler(y, 180, 0);
        distance = initialDistance + distanceOffset;
        Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
        Vector3 position = rotation * negDistance + target.position + new Vector3(0, yOffset, 0f);

        transform.rotation = rotation;
        transform.position = position;
        
        if(UIController.Instance) {
            Vector3 euler = UIController.Instance.turnTable.transform.localRotation.eulerAngles;
            UIController.Instance.turnTable.transform.localRotation = Quaternion.Euler(euler + new Vector3(0f, 0f, x));
            // x is consumed here, so each drag frame's yaw reaches the turntable once.
            x = 0f;
            UIController.Instance.rotateToDefault = false;
        }
        
        // Farther, steeper views use larger near clip planes, and the first matching branch wins.
        // For example, distance 2.6 with pitch 35 gives 1.5.
        if (distance > 3f && y > 20f) {
            myCamera.nearClipPlane = 2.0f;
        } else if (distance > 2.40f && y > 30f) {
            myCamera.nearClipPlane = 1.50f;
        } else if (distance > 1.50f && y > 30f) {
            myCamera.nearClipPlane = 0.75f;
        } else {
            myCamera.nearClipPlane = 0.01f;
        }
    }
    
    /// <summary>
    /// Wraps the angle by one turn if it is beyond ±360, then clamps it to min..max.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max) {
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp (angle, min, max);
    }
}
