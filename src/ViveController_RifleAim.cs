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
        // Turns toward the target by speed times the frame time, as the turret's aim does.
        transform.rotation = Quaternion.Lerp(init, end, speed * Time.deltaTime);

    }
}
