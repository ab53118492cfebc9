using UnityEngine;

public class ViveController_RifleAim : MonoBehaviour
{

    public Transform target;
    public float speed = 20.0f;
    Quaternion init;
    Quaternion end;

    // Update is called once per frame
    void Update()
    {
        init = transform.rotation;
        transform.LookAt(target.position);
        end = transform.rotation;
        // A factor of 20 exceeds 1, and Lerp clamps it, so the rifle snaps straight to the target
        // each frame.
        transform.rotation = Quaternion.Lerp(init, end, speed);

    }
}
