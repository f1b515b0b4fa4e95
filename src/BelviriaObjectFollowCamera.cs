/*
 * Each frame, after normal updates, this object's Camera mirrors the target camera: it copies the
 * world position and rotation unless isChild is set, and it copies the field of view or
 * orthographic size.
 */
using DG.Tweening;
using UnityEngine;

public class BelviriaObjectFollowCamera : BelviriaMonoBehaviour
{
    public Camera target;
    public bool isChild;
    public bool followRotation;
    public bool followPosition;
    public bool followFOV;
    Camera cam;

    void Awake() => cam = GetComponent<Camera>();

    void LateUpdate()
    {
        if (target != null)
        {
            // When isChild is set, position and rotation are left alone and only the lens values
            // below are copied.
            if (!isChild)
            {
                if (followPosition)
                {
                    transform.position = target.transform.position;
                }
                if (followRotation)
                {
                    transform.rotation = target.transform.rotation;
                }
            }

            if (followFOV)
            {
                // This camera's own projection mode decides which value is copied, not the
                // target's.
                if (!cam.orthographic)
                {
                    if (cam.fieldOfView != target.fieldOfView)
                    {
                        cam.fieldOfView = target.fieldOfView;
                    }
                }
                else if (cam.orthographicSize != target.orthographicSize)
                {
                    cam.orthographicSize = target.orthographicSize;
                }
            }
        }
    }
}
