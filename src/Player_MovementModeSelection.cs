/*
 * Runs a VR menu where the player chooses one of three coupling values (1, 0.3 or 0) by pointing a
 * weapon held in a tracked controller at a button and pulling the trigger. Start restores a choice
 * saved under the PlayerPrefs key "Coupling_Mode", or shows the progression barrier if none is
 * saved. While a Player-tagged collider stays in the trigger, OnTriggerStay does one stage per
 * physics step: it first finds the camera and OmniMovementComponent, next the two controllers, and
 * from then on it casts a ray from each controller's weapon barrel. The button under a ray shows a
 * full slider, and a trigger press on that same controller saves the mode, sets
 * couplingPercentage, shows that mode's description panel and hides the barrier. Per-step hit
 * flags and prevActiveMode are shared between the two controllers' passes so that one ray does not
 * undo what the other did in the same step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Player_MovementModeSelection : MonoBehaviour {

    /// <summary>
    /// RaycastFromRay compares the hit collider's GameObject with these exact objects, so each
    /// button's collider must sit on the object assigned here; Start finds each button's Slider and
    /// Text by searching from that object down.
    /// </summary>
    public GameObject coupledButton;
    public GameObject partiallyCoupledButton;
    public GameObject decoupledButton;
    /// <summary>
    /// The image of the chosen mode is tinted green and the others grey.
    /// </summary>
    public Image coupledImage;
    public Image partiallyCoupledImage;
    public Image decoupledImage;

    /// <summary>
    /// At most one of these is active once a mode is chosen or restored, namely the one matching
    /// currentActiveMode.
    /// </summary>
    public Image coupledDescriptionPanel;
    public Image partiallyCoupledDescriptionPanel;
    public Image decoupledDescriptionPanel;

    /// <summary>
    /// Active only while no mode has been saved; confirming any mode, or a saved mode at Start,
    /// deactivates it.
    /// </summary>
    public GameObject progressionBarrier;
    private Ray ray;
    public Camera[] cameraReferences;
    /// <summary>
    /// Stays null until the player first enters; OnTriggerStay treats null as "setup not done" and
    /// does nothing else on that step.
    /// </summary>
    public Camera cameraReference;
    /// <summary>
    /// Reused by every raycast; only read right after a successful Physics.Raycast.
    /// </summary>
    RaycastHit hit = new RaycastHit();
    public float gazeTime = 1f;
    private OmniMovementComponent omniMovementComponent;

    private bool canAcceptInput = true;

    /// <summary>
    /// Found in Start from the button objects; only 0 or 1 is ever written to them, so a slider is
    /// either empty or full, with no gradual fill.
    /// </summary>
    private Slider coupledSlider;
    private Slider decoupledSlider;
    private Slider partiallyCoupledSlider;
    private float coupledProgress = 0;
    private float decoupledProgress = 0;
    private float partiallyCoupledProgress = 0;
    private Text coupledText;
    private Text partiallyCoupledText;
    private Text decoupledText;
    /// <summary>
    /// Holds one of 1, 0.3 or 0, or -1 while no mode has been chosen. The float comparisons
    /// elsewhere match only because the same literals are stored and read back unchanged.
    /// </summary>
    float currentActiveMode;
    /// <summary>
    /// Index 0 holds the left controller and index 1 the right; the array is filled once and then
    /// reused.
    /// </summary>
    SteamVR_TrackedObject[] steamVR_TrackedObjects;
    /// <summary>
    /// Cleared at the start of each raycast pass in OnTriggerStay and set by RaycastFromRay(ray,
    /// index), so the second controller's pass knows which buttons the first controller hit in the
    /// same step.
    /// </summary>
    bool isCoupledHit, isPartiallyCoupledHit, isDecoupledHit;
    /// <summary>
    /// Copied from currentActiveMode before either controller casts, so it holds the mode as it was
    /// before any press during this step.
    /// </summary>
    float prevActiveMode = 0f;
    // Use this for initialization
    void Start() {

        // GetComponentInChildren checks the button object first and then its children, and returns
        // the first match.
        coupledSlider = coupledButton.GetComponentInChildren<Slider>();
        coupledText = coupledButton.GetComponentInChildren<Text>();
        decoupledSlider = decoupledButton.GetComponentInChildren<Slider>();
        decoupledText = decoupledButton.GetComponentInChildren<Text>();
        partiallyCoupledSlider = partiallyCoupledButton.GetComponentInChildren<Slider>();
        partiallyCoupledText = partiallyCoupledButton.GetComponentInChildren<Text>();
        // A saved value other than exactly 1, 0.3 or 0 matches no branch below, so the barrier is
        // still hidden but the buttons and panels keep their scene settings.
        if (PlayerPrefs.HasKey("Coupling_Mode")) {
            progressionBarrier.SetActive(false);
            currentActiveMode = PlayerPrefs.GetFloat("Coupling_Mode");
            // Each branch fills and greens its own button, empties and greys the other two, and
            // shows only its own description panel; couplingPercentage is not set here.
            if (currentActiveMode == 1f) {
                coupledProgress = 1;
                coupledSlider.value = coupledProgress;
                coupledImage.color = Color.green;
                coupledText.color = Color.white;
                decoupledProgress = 0;
                decoupledSlider.value = decoupledProgress;
                decoupledImage.color = Color.grey;
                decoupledText.color = Color.black;
                partiallyCoupledProgress = 0;
                partiallyCoupledSlider.value = partiallyCoupledProgress;
                partiallyCoupledImage.color = Color.grey;
                partiallyCoupledText.color = Color.black;

                coupledDescriptionPanel.gameObject.SetActive(true);
                decoupledDescriptionPanel.gameObject.SetActive(false);
                partiallyCoupledDescriptionPanel.gameObject.SetActive(false);
            }
            else if (currentActiveMode == 0.3f) {
                partiallyCoupledProgress = 1;
                partiallyCoupledSlider.value = partiallyCoupledProgress;
                partiallyCoupledImage.color = Color.green;
                partiallyCoupledText.color = Color.white;
                decoupledProgress = 0;
                decoupledSlider.value = decoupledProgress;
                decoupledImage.color = Color.grey;
                decoupledText.color = Color.black;
                coupledProgress = 0;
                coupledSlider.value = coupledProgress;
                coupledImage.color = Color.grey;
                coupledText.color = Color.black;
                coupledDescriptionPanel.gameObject.SetActive(false);
                decoupledDescriptionPanel.gameObject.SetActive(false);
                partiallyCoupledDescriptionPanel.gameObject.SetActive(true);
            }
            else if (currentActiveMode == 0f) {
                decoupledProgress = 1;
                decoupledSlider.value = decoupledProgress;
                decoupledImage.color = Color.green;
                decoupledText.color = Color.white;
                partiallyCoupledProgress = 0;
                partiallyCoupledSlider.value = partiallyCoupledProgress;
                partiallyCoupledImage.color = Color.grey;
                partiallyCoupledText.color = Color.black;
                coupledProgress = 0;
                coupledSlider.value = coupledProgress;
                coupledImage.color = Color.grey;
                coupledText.color = Color.black;

                coupledDescriptionPanel.gameObject.SetActive(false);
                decoupledDescriptionPanel.gameObject.SetActive(true);
                partiallyCoupledDescriptionPanel.gameObject.SetActive(false);
            }
        }
        else {
            // -1 differs from all three mode values, so none of the "!= mode" checks in
            // RaycastFromRay protects any button until a mode is confirmed; description panels are
            // left as set in the scene.
            progressionBarrier.SetActive(true);
            currentActiveMode = -1f;
            decoupledProgress = 0;
            decoupledSlider.value = decoupledProgress;
            decoupledImage.color = Color.grey;
            decoupledText.color = Color.black;
            partiallyCoupledProgress = 0;
            partiallyCoupledSlider.value = partiallyCoupledProgress;
            partiallyCoupledImage.color = Color.grey;
            partiallyCoupledText.color = Color.black;
            coupledProgress = 0;
            coupledSlider.value = coupledProgress;
            coupledImage.color = Color.grey;
            coupledText.color = Color.black;
        }
    }

    void OnTriggerStay(Collider other) {
        // Each call runs only one of three stages, so rays are cast no earlier than the third
        // physics step that the player spends inside the trigger.
        if (other.tag == "Player") {
            if (cameraReference == null) {
                cameraReferences = other.GetComponentsInChildren<Camera>();
                // The loop variable hides the field, hence "this."; orthographic cameras are
                // skipped and the last perspective camera found wins.
                foreach (Camera cameraReference in cameraReferences) {
                    if (cameraReference.orthographic) {
                            continue;
                    }
                    this.cameraReference = cameraReference;
                }
                // May be null; every write to couplingPercentage checks for this first.
                omniMovementComponent = other.GetComponent<OmniMovementComponent>();
            }
            else {
                // The controllers come from the left and right children of the
                // SteamVR_ControllerManager found under the player.
                if (steamVR_TrackedObjects == null) {
                    SteamVR_ControllerManager steamVR_ControllerManager =
                        other.GetComponentInChildren<SteamVR_ControllerManager>();
                    steamVR_TrackedObjects = new SteamVR_TrackedObject[2];
                    steamVR_TrackedObjects[0] = steamVR_ControllerManager.left.GetComponent<SteamVR_TrackedObject>();
                    steamVR_TrackedObjects[1] = steamVR_ControllerManager.right.GetComponent<SteamVR_TrackedObject>();
                }
                else {
                    // Snapshot and reset happen once per step, before both controllers, so the
                    // flags describe only this step's rays.
                    prevActiveMode = currentActiveMode;
                    isCoupledHit = false;
                    isDecoupledHit = false;
                    isPartiallyCoupledHit = false;
                    // Only a controller with a Lorvirex.Weapon under it casts a ray; the other one
                    // leaves the buttons as they are.
                    foreach (SteamVR_TrackedObject steamVR_TrackedObject in steamVR_TrackedObjects) {
                        Lorvirex.Weapon weapon =
                            steamVR_TrackedObject.GetComponentInChildren<Lorvirex.Weapon>();
                        if (weapon != null) {
                            // TransformVector turns the barrel's local forward into world space,
                            // scale included, and Ray normalises the direction, so scale does not
                            // change where the ray points.
                            ray = new Ray(weapon.barrelEnd.position, weapon.barrelEnd.TransformVector(Vector3.forward));
                            // The tracked object's device index is passed along so that only this
                            // controller's trigger can confirm what its own ray hits.
                            RaycastFromRay(ray, (int)steamVR_TrackedObject.index);
                        }
                    }
                }
            }

        }
    }
    /// <summary>
    /// Casts with no distance limit, and a ray that hits nothing changes nothing. Pointing at a
    /// button fills its slider and empties and greys the others, except the one already chosen. A
    /// press on either controller, checked by activateInput(), confirms the mode. The previously
    /// chosen button keeps its green until the next call, when currentActiveMode no longer protects
    /// it.
    /// </summary>
    void RaycastFromRay(Ray ray) {

        if (Physics.Raycast(ray, out hit)) {
            if (hit.collider.gameObject == coupledButton) {

                if (currentActiveMode != 0f) {
                    decoupledProgress = 0;
                    decoupledSlider.value = decoupledProgress;
                    decoupledImage.color = Color.grey;
                    decoupledText.color = Color.black;
                }

                if (currentActiveMode != 0.3f) {
                    partiallyCoupledProgress = 0;
                    partiallyCoupledSlider.value = partiallyCoupledProgress;
                    partiallyCoupledImage.color = Color.grey;
                    partiallyCoupledText.color = Color.black;
                }

                // The slider goes straight to full while the button is pointed at, and before any
                // press.
                coupledProgress = 1;
                coupledSlider.value = coupledProgress;

                if (activateInput()) {
                    // Save writes at once, so Start can restore the choice on the next load.
                    PlayerPrefs.SetFloat("Coupling_Mode", 1);
                    PlayerPrefs.Save();
                    currentActiveMode = 1;
                    coupledImage.color = Color.green;
                    coupledText.color = Color.white;
                    if (omniMovementComponent != null) {
                        omniMovementComponent.couplingPercentage = 1;

                    }
                    coupledDescriptionPanel.gameObject.SetActive(true);
                    decoupledDescriptionPanel.gameObject.SetActive(false);
                    partiallyCoupledDescriptionPanel.gameObject.SetActive(false);
                    progressionBarrier.SetActive(false);
                }

            }
            else if (hit.collider.gameObject == partiallyCoupledButton) {

                if (currentActiveMode != 0f) {
                    decoupledProgress = 0;
                    decoupledSlider.value = decoupledProgress;
                    decoupledImage.color = Color.grey;
                    decoupledText.color = Color.black;
                }

                if (currentActiveMode != 1f) {
                    coupledProgress = 0;
                    coupledSlider.value = coupledProgress;
                    coupledImage.color = Color.grey;
                    coupledText.color = Color.black;
                }

                partiallyCoupledProgress = 1;
                partiallyCoupledSlider.value = partiallyCoupledProgress;

                if (activateInput()) {
                    PlayerPrefs.SetFloat("Coupling_Mode", 0.3f);
                    PlayerPrefs.Save();
                    currentActiveMode = 0.3f;
                    partiallyCoupledImage.color = Color.green;
                    partiallyCoupledText.color = Color.white;
                    if (omniMovementComponent != null) {

                        omniMovementComponent.couplingPercentage = 0.3f;
                    }
                    coupledDescriptionPanel.gameObject.SetActive(false);
                    decoupledDescriptionPanel.gameObject.SetActive(false);
                    partiallyCoupledDescriptionPanel.gameObject.SetActive(true);
                    progressionBarrier.SetActive(false);
                }

            }
            else if (hit.collider.gameObject == decoupledButton) {

                if (currentActiveMode != 0.3f) {
                    partiallyCoupledProgress = 0;
                    partiallyCoupledSlider.value = partiallyCoupledProgress;
                    partiallyCoupledImage.color = Color.grey;
                    partiallyCoupledText.color = Color.black;
                }

                if (currentActiveMode != 1f) {
                    coupledProgress = 0;
                    coupledSlider.value = coupledProgress;
                    coupledImage.color = Color.grey;
                    coupledText.color = Color.black;
                }

                decoupledProgress = 1;
                decoupledSlider.value = decoupledProgress;

                if (activateInput()) {
                    PlayerPrefs.SetFloat("Coupling_Mode", 0);
                    PlayerPrefs.Save();
                    currentActiveMode = 0f;
                    decoupledImage.color = Color.green;
                    decoupledText.color = Color.white;
                    if (omniMovementComponent != null) {
                        omniMovementComponent.couplingPercentage = 0;
                    }
                    coupledDescriptionPanel.gameObject.SetActive(false);
                    decoupledDescriptionPanel.gameObject.SetActive(true);
                    partiallyCoupledDescriptionPanel.gameObject.SetActive(false);
                    progressionBarrier.SetActive(false);
                }

            }
            else {

                // A ray that hits something other than the three buttons empties every slider
                // except the chosen mode's; colours are left as they are.
                if (currentActiveMode != 0f) {
                    decoupledProgress = 0;
                    decoupledSlider.value = decoupledProgress;
                }

                if (currentActiveMode != 0.3f) {
                    partiallyCoupledProgress = 0;
                    partiallyCoupledSlider.value = partiallyCoupledProgress;
                }

                if (currentActiveMode != 1f) {
                    coupledProgress = 0;
                    coupledSlider.value = coupledProgress;
                }
                
            }
        }
    }

    /// <summary>
    /// Works like RaycastFromRay(Ray), but for one controller within a shared step: another button
    /// is reset only if its hit flag is still false, and only this controller's trigger can
    /// confirm. A ray that hits nothing changes nothing.
    /// </summary>
    void RaycastFromRay(Ray ray, int index) {

        if (Physics.Raycast(ray, out hit)) {
            if (hit.collider.gameObject == coupledButton) {

                // The hit-flag check keeps a button that the other controller is pointing at this
                // step from being emptied.
                if (currentActiveMode != 0f && isDecoupledHit == false) {
                    decoupledProgress = 0;
                    decoupledSlider.value = decoupledProgress;
                    decoupledImage.color = Color.grey;
                    decoupledText.color = Color.black;
                }

                if (currentActiveMode != 0.3f && isPartiallyCoupledHit == false) {
                    partiallyCoupledProgress = 0;
                    partiallyCoupledSlider.value = partiallyCoupledProgress;
                    partiallyCoupledImage.color = Color.grey;
                    partiallyCoupledText.color = Color.black;
                }

                // This is true only when the other controller confirmed a different mode earlier
                // in this step. Example: prevActiveMode 1, the left controller confirms decoupled
                // so currentActiveMode becomes 0, then the right ray on this button greys it,
                // because no other branch would remove its green.
                if (currentActiveMode != 1f && prevActiveMode == 1f) {
                    coupledProgress = 1;
                    coupledSlider.value = coupledProgress;
                    coupledImage.color = Color.grey;
                    coupledText.color = Color.black;
                }

                // The flag is set before the press check so that the next controller's pass sees
                // this hit even if no press follows.
                isCoupledHit = true;
                coupledProgress = 1;
                coupledSlider.value = coupledProgress;

                // Only a press that starts this frame on the controller whose ray hit the button
                // confirms it.
                if (activateInput(index)) {
                    PlayerPrefs.SetFloat("Coupling_Mode", 1);
                    PlayerPrefs.Save();
                    currentActiveMode = 1;
                    coupledImage.color = Color.green;
                    coupledText.color = Color.white;
                    if (omniMovementComponent != null) {
                        omniMovementComponent.couplingPercentage = 1;

                    }
                    coupledDescriptionPanel.gameObject.SetActive(true);
                    decoupledDescriptionPanel.gameObject.SetActive(false);
                    partiallyCoupledDescriptionPanel.gameObject.SetActive(false);
                    progressionBarrier.SetActive(false);
                }

            }
            else if (hit.collider.gameObject == partiallyCoupledButton) {

                if (currentActiveMode != 0f && isDecoupledHit == false) {
                    decoupledProgress = 0;
                    decoupledSlider.value = decoupledProgress;
                    decoupledImage.color = Color.grey;
                    decoupledText.color = Color.black;
                }

                if (currentActiveMode != 1f && isCoupledHit == false) {
                    coupledProgress = 0;
                    coupledSlider.value = coupledProgress;
                    coupledImage.color = Color.grey;
                    coupledText.color = Color.black;
                }

                // Same as the coupled case: greys this button if it was the mode before this step
                // and the other controller has just confirmed another mode.
                if (currentActiveMode != 0.3f && prevActiveMode == 0.3f) {
                    partiallyCoupledProgress = 1;
                    partiallyCoupledSlider.value = partiallyCoupledProgress;
                    partiallyCoupledImage.color = Color.grey;
                    partiallyCoupledText.color = Color.black;
                }

                isPartiallyCoupledHit = true;

                partiallyCoupledProgress = 1;
                partiallyCoupledSlider.value = partiallyCoupledProgress;

                if (activateInput(index)) {
                    PlayerPrefs.SetFloat("Coupling_Mode", 0.3f);
                    PlayerPrefs.Save();
                    currentActiveMode = 0.3f;
                    partiallyCoupledImage.color = Color.green;
                    partiallyCoupledText.color = Color.white;
                    if (omniMovementComponent != null) {

                        omniMovementComponent.couplingPercentage = 0.3f;
                    }
                    coupledDescriptionPanel.gameObject.SetActive(false);
                    decoupledDescriptionPanel.gameObject.SetActive(false);
                    partiallyCoupledDescriptionPanel.gameObject.SetActive(true);
                    progressionBarrier.SetActive(false);
                }

            }
            else if (hit.collider.gameObject == decoupledButton) {

                if (currentActiveMode != 0.3f && isPartiallyCoupledHit == false) {
                    partiallyCoupledProgress = 0;
                    partiallyCoupledSlider.value = partiallyCoupledProgress;
                    partiallyCoupledImage.color = Color.grey;
                    partiallyCoupledText.color = Color.black;
                }

                if (currentActiveMode != 1f && isCoupledHit == false) {
                    coupledProgress = 0;
                    coupledSlider.value = coupledProgress;
                    coupledImage.color = Color.grey;
                    coupledText.color = Color.black;
                }

                // Same as the coupled case: greys this button if it was the mode before this step
                // and the other controller has just confirmed another mode.
                if (currentActiveMode != 0f && prevActiveMode == 0f) {
                    decoupledProgress = 1;
                    decoupledSlider.value = decoupledProgress;
                    decoupledImage.color = Color.grey;
                    decoupledText.color = Color.black;
                }

                isDecoupledHit = true;
                decoupledProgress = 1;
                decoupledSlider.value = decoupledProgress;

                if (activateInput(index)) {
                    PlayerPrefs.SetFloat("Coupling_Mode", 0);
                    PlayerPrefs.Save();
                    currentActiveMode = 0f;
                    decoupledImage.color = Color.green;
                    decoupledText.color = Color.white;
                    if (omniMovementComponent != null) {
                        omniMovementComponent.couplingPercentage = 0;
                    }
                    coupledDescriptionPanel.gameObject.SetActive(false);
                    decoupledDescriptionPanel.gameObject.SetActive(true);
                    partiallyCoupledDescriptionPanel.gameObject.SetActive(false);
                    progressionBarrier.SetActive(false);
                }

            }
            else {

                // Only slider values are reset here, and only for buttons that are neither chosen
                // nor hit by the other controller this step.
                if(currentActiveMode != 0f && isDecoupledHit == false) {
                    decoupledProgress = 0;
                    decoupledSlider.value = decoupledProgress;
                }

                if (currentActiveMode != 0.3f && isPartiallyCoupledHit == false) {
                    partiallyCoupledProgress = 0;
                    partiallyCoupledSlider.value = partiallyCoupledProgress;
                }

                if (currentActiveMode != 1f && isCoupledHit == false) {
                    coupledProgress = 0;
                    coupledSlider.value = coupledProgress;
                }

            }
        }
    }

    /// <summary>
    /// The first call only builds the controller array from the manager under omniMovementComponent
    /// and returns false, so a press is only seen from the next call on. After that, a trigger
    /// press starting this frame on any active and enabled controller returns true.
    /// </summary>
    private bool activateInput() {
        if (steamVR_TrackedObjects == null) {
            SteamVR_ControllerManager steamVR_ControllerManager =
                   omniMovementComponent.GetComponentInChildren<SteamVR_ControllerManager>();

            steamVR_TrackedObjects = new SteamVR_TrackedObject[2];
            steamVR_TrackedObjects[0] = steamVR_ControllerManager.left.GetComponent<SteamVR_TrackedObject>();
            steamVR_TrackedObjects[1] = steamVR_ControllerManager.right.GetComponent<SteamVR_TrackedObject>();
            return false;
        }
        foreach (SteamVR_TrackedObject steamVR_TrackedObject in steamVR_TrackedObjects) {
            if (steamVR_TrackedObject.isActiveAndEnabled) {
                // GetPressDown is true only on the frame the press starts, so holding the trigger
                // does not re-save every frame.
                if (SteamVR_Controller.Input((int)steamVR_TrackedObject.index).GetPressDown(SteamVR_Controller.ButtonMask.Trigger)) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Asks SteamVR for the device at this index and is true only on the frame the trigger press
    /// starts.
    /// </summary>
    private bool activateInput(int index) {
        if (SteamVR_Controller.Input(index).GetPressDown(SteamVR_Controller.ButtonMask.Trigger)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Coroutine that waits 0.5 s of scaled game time and then sets canAcceptInput back to true.
    /// </summary>
    IEnumerator CanAcceptInputDelay() {
        yield return new WaitForSeconds(0.5f);
        canAcceptInput = true;
    }
}
