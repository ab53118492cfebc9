/*
 * Shows an indicator object while the SteamVR controller's touchpad is pressed and hides it
 * otherwise, checking every frame. The controller component is fetched once in Start from the same
 * GameObject, so CheckInputBool needs Start to have run first.
 */
using UnityEngine;

public class Debug_ViveTouchpad : MonoBehaviour
{
    public GameObject visualIndicator;
    private SteamVR_TrackedController steamVR_TrackedController;

    /* ===================================================================== */
    /* 
     * Name: Start
     * 
     * Description: Get controller input source from this gameObject.
     * 
     * ===================================================================== */
    void Start()
    {
        steamVR_TrackedController = GetComponent<SteamVR_TrackedController>();
    }

    /* ===================================================================== */
    /* 
     * Name: Update
     * 
     * ===================================================================== */
    void Update()
    {
        CheckInput();
    }

    /* ===================================================================== */
    /* 
     * Name: CheckInput
     * 
     * ===================================================================== */
    void CheckInput()
    {
        // The active state is set every frame rather than only on change, so the indicator follows
        // the pad even if something else toggles it in between.
        if( CheckInputBool() )
        {
            visualIndicator.SetActive(true);
        }
        else
        {
            visualIndicator.SetActive(false);
        }
    }

    /* ===================================================================== */
    /* 
     * Name: CheckInputBool
     * 
     * Description: Query input source for this boolean property.
     * 
     * ===================================================================== */
    public bool CheckInputBool()
    {
        // Public so other scripts can read the pad state; it returns padPressed as the controller
        // last reported it.
        return steamVR_TrackedController.padPressed;
    }
}
