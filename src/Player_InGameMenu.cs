/*
 * Runs an in-game pause menu for a VR player rig. The controller's application-menu button or the
 * "MenuButton" input toggles a world-space panel in front of the player's perspective camera and
 * hides a set of objects while the panel is open. While open, Update casts a ray each frame: from
 * every active controller's weapon barrel when tracked objects are assigned, otherwise from the
 * camera. The raycast methods highlight whichever of the three buttons the ray hits. A trigger or
 * "Activate" press on a button restarts the scene, loads build index 0 or quits, optionally after
 * a screen fade, and from then on Update ignores all input.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class Player_InGameMenu : MonoBehaviour {

    /// <summary>
    /// Distance in world units along the camera's forward axis at which ActivateMenu places the
    /// panel; at 3 the panel centre sits 3 units straight ahead of the eye.
    /// </summary>
    private const float MENU_INGAME_DISTANCE = 3f;
    /// <summary>
    /// Seconds DelayToAcceptInput waits before setting canAcceptInput back to true.
    /// </summary>
    private const float MENU_INPUT_RETURN_DELAY = 0.5f;

    public GameObject inGameMenu;

    public GameObject restartLevelButton;
    public Image restartLevelImage;
    public Text restartLevelText;

    public GameObject backToLobbyButton;
    public Image backToLobbyImage;
    public Text backToLobbyText;

    public GameObject exitGameButton;
    public Image exitGameImage;
    public Text exitGameText;

    /// <summary>
    /// Colour pairs swapped onto each button's Image and Text by the raycast methods; Start gives
    /// all three buttons the normal pair.
    /// </summary>
    public Color normalImageColor;
    public Color highlightedImageColor;

    public Color normalTextColor;
    public Color highlightedTextColor;

    /// <summary>
    /// Optional. When assigned, scene loads wait fadeTime seconds through LoadLevelWithDelay; when
    /// null they happen at once.
    /// </summary>
    public OVR_ScreenFadeOut oculusScreenFadeOut;

    /// <summary>
    /// Any non-empty array switches pointing to controller rays and turns off the camera ray, even
    /// if none of the tracked objects is active.
    /// </summary>
    public SteamVR_TrackedObject[] steamVR_TrackedObjects;

    /// <summary>
    /// Hidden while the menu is open and re-enabled when it closes.
    /// </summary>
    public GameObject[] gameObjectsToDisable;

    /// <summary>
    /// Filled on the first Update that gets past the input gate; cameraRef keeps a non-orthographic
    /// child camera for placing the panel and casting the gaze ray.
    /// </summary>
    Camera[] cameraReferences;
    Camera cameraRef;

    private bool menuActive;

    /// <summary>
    /// Cleared as soon as a menu action fires; while false, Update returns at once, so the menu can
    /// no longer be toggled or pointed at.
    /// </summary>
    private bool canAcceptInput = true;
    private RaycastHit hit = new RaycastHit();
    private Ray ray;

    /// <summary>
    /// Per-frame flags, reset at the top of Update, that record which buttons a controller ray has
    /// already hit this frame, so a controller handled later does not undo that highlight.
    /// </summary>
    private bool bRestartButtonHit;
    private bool bBackToLobbyHit;
    private bool bExitGameHit;

    private bool viveControllersActive;

    /// <summary>
    /// Starts all buttons in their normal colours and hides the panel, matching menuActive's
    /// default of false.
    /// </summary>
    void Start () {

        restartLevelImage.color = normalImageColor;
        restartLevelText.color = normalTextColor;

        backToLobbyImage.color = normalImageColor;
        backToLobbyText.color = normalTextColor;

        exitGameImage.color = normalImageColor;
        exitGameText.color = normalTextColor;

        inGameMenu.SetActive(false);
    }

    void Update () {
		// Once restart, lobby or quit has been chosen, nothing else in Update runs.
		if(!canAcceptInput)
        {
            return;
        }

        // Runs once, so the camera lookup is not repeated every frame.
        if(cameraReferences == null)
        {
            cameraReferences = GetComponentsInChildren<Camera>();
            foreach(Camera cam in cameraReferences)
            {
                // With several perspective cameras, the last one in the array wins; orthographic
                // cameras are skipped.
                if (!cam.orthographic)
                    cameraRef = cam;
            }
        }

        // Cleared before the controller loop so the highlight bookkeeping in RaycastFromController
        // reflects only this frame.
        bRestartButtonHit = false;
        bBackToLobbyHit = false;
        bExitGameHit = false;

        if (steamVR_TrackedObjects.Length > 0)
        {
            viveControllersActive = true;

            foreach (SteamVR_TrackedObject steamVR_TrackedObject in steamVR_TrackedObjects)
            {
                if (steamVR_TrackedObject.isActiveAndEnabled)
                {
                    // A press this frame toggles the menu. If two controllers press in the same
                    // frame, the second press closes the menu again.
                    if(SteamVR_Controller.Input((int)steamVR_TrackedObject.index).GetPressDown(SteamVR_Controller.ButtonMask.ApplicationMenu))
                    {
                        if(!menuActive)
                        {
                            ActivateMenu();
                        }
                        else
                        {
                            DeactivateMenu();
                        }
                    }

                    // Checked after the toggle, so the controller that opened the menu also casts
                    // its ray in that same frame.
                    if(menuActive)
                    {
                        // Each active tracked object is expected to carry a Lorvirex.Weapon child.
                        // Its barrel end supplies the ray origin and direction.
                        Lorvirex.Weapon weapon = steamVR_TrackedObject.GetComponentInChildren<Lorvirex.Weapon>();
                        ray = new Ray(weapon.barrelEnd.position, weapon.barrelEnd.TransformVector(Vector3.forward));
                        // The device index is passed on so that the trigger check uses this same
                        // controller.
                        RaycastFromController(ray, (int)steamVR_TrackedObject.index);
                    }
                }
            }
        }
        else
        {
            viveControllersActive = false;
        }

        // Checked after the controllers, so a controller press and this button in the same frame
        // cancel each other out.
        if (Input.GetButtonDown("MenuButton"))
        {
            if (!menuActive)
            {
                ActivateMenu();
            }
            else
            {
                DeactivateMenu();
            }
        }

        // Gaze pointing from the camera is used only when no tracked objects are assigned.
        if (menuActive && !viveControllersActive)
        {
            RaycastFromCamera();
        }
    }

    /// <summary>
    /// Needs cameraRef from Update's lookup. Copying the camera's rotation makes the panel face the
    /// view, including its pitch and roll.
    /// </summary>
    void ActivateMenu()
    {
        menuActive = true;

        for (int i = 0; i < gameObjectsToDisable.Length; i++)
            gameObjectsToDisable[i].SetActive(false);

        inGameMenu.SetActive(true);

        inGameMenu.transform.rotation = cameraRef.transform.rotation;
        inGameMenu.transform.position = cameraRef.transform.position + cameraRef.transform.forward * MENU_INGAME_DISTANCE;
    }

    /// <summary>
    /// Reverses ActivateMenu. The panel keeps its last pose, which is recomputed the next time it
    /// opens.
    /// </summary>
    void DeactivateMenu()
    {
        menuActive = false;

        for (int i = 0; i < gameObjectsToDisable.Length; i++)
            gameObjectsToDisable[i].SetActive(true);

        inGameMenu.SetActive(false);
    }

    //Will wait before allowing to accept inputs again (so menu buttons can't be pressed right after one another)
    IEnumerator DelayToAcceptInput()
    {
        yield return new WaitForSeconds(MENU_INPUT_RETURN_DELAY);
        canAcceptInput = true;
    }

    void RaycastFromCamera()
    {
        // TransformVector gives the camera's forward axis in world space; the Ray constructor
        // normalizes it.
        ray = new Ray(cameraRef.transform.position, cameraRef.transform.TransformVector(Vector3.forward));

        // On a miss the colours stay as they were; only a hit on some other collider resets all
        // three to normal.
        if (Physics.Raycast(ray, out hit))
        {
            // A single gaze ray can hit only one button, so that button is highlighted and the
            // other two are reset.
            if (hit.collider.gameObject == restartLevelButton)
            {
                restartLevelImage.color = highlightedImageColor;
                restartLevelText.color = highlightedTextColor;

                backToLobbyImage.color = normalImageColor;
                backToLobbyText.color = normalTextColor;

                exitGameImage.color = normalImageColor;
                exitGameText.color = normalTextColor;

                // Uses the parameterless overload, which accepts a trigger press on any active
                // controller or the Activate button.
                if (activateInput())
                {
                    canAcceptInput = false;

                    if (oculusScreenFadeOut != null)
                    {

                        oculusScreenFadeOut.StartFadeOut();
                        // Reloads the current scene by build index after fadeTime seconds.
                        StartCoroutine(LoadLevelWithDelay(SceneManager.GetActiveScene().buildIndex, oculusScreenFadeOut.fadeTime));
                    }
                    // Restart current level
                    else
                    {
                        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
                    }
                }
            }

            // Back to Lobby Button
            else if (hit.collider.gameObject == backToLobbyButton)
            {
                restartLevelImage.color = normalImageColor;
                restartLevelText.color = normalTextColor;

                backToLobbyImage.color = highlightedImageColor;
                backToLobbyText.color = highlightedTextColor;

                exitGameImage.color = normalImageColor;
                exitGameText.color = normalTextColor;

                if (activateInput())
                {
                    canAcceptInput = false;

                    if (oculusScreenFadeOut != null)
                    {
                        oculusScreenFadeOut.StartFadeOut();
                        // Loads build index 0 after the fade's duration.
                        StartCoroutine(LoadLevelWithDelay(0, oculusScreenFadeOut.fadeTime));
                    }
                    else
                    {
                        SceneManager.LoadScene(0);
                    }
                }
            }

            // Exit Button
            else if (hit.collider.gameObject == exitGameButton)
            {
                restartLevelImage.color = normalImageColor;
                restartLevelText.color = normalTextColor;

                backToLobbyImage.color = normalImageColor;
                backToLobbyText.color = normalTextColor;

                exitGameImage.color = highlightedImageColor;
                exitGameText.color = highlightedTextColor;

                if (activateInput())
                {
                    canAcceptInput = false;
                    // Application.Quit is ignored when running in the editor.
                    Application.Quit();
                }
            }

            else
            {
                // The ray hit something other than a button, so all three buttons go back to
                // normal.
                restartLevelImage.color = normalImageColor;
                restartLevelText.color = normalTextColor;

                backToLobbyImage.color = normalImageColor;
                backToLobbyText.color = normalTextColor;

                exitGameImage.color = normalImageColor;
                exitGameText.color = normalTextColor;
            }
        }
    }

    /// <summary>
    /// Called once per active controller each frame, and all controllers share the same three
    /// buttons. Example: controller A hits Restart and sets bRestartButtonHit; controller B then
    /// hits some other collider, and its else branch leaves Restart highlighted. On a miss, nothing
    /// changes.
    /// </summary>
    void RaycastFromController(Ray ray, int index)
    {
        if (Physics.Raycast(ray, out hit))
        {
            // Restart Button
            if (hit.collider.gameObject == restartLevelButton)
            {
                restartLevelImage.color = highlightedImageColor;
                restartLevelText.color = highlightedTextColor;


                if(!bBackToLobbyHit)
                {
                    backToLobbyImage.color = normalImageColor;
                    backToLobbyText.color = normalTextColor;
                }

                if (!bExitGameHit)
                {
                    exitGameImage.color = normalImageColor;
                    exitGameText.color = normalTextColor;
                }

                // Set after the colour updates, so controllers handled later in this frame keep
                // the highlight.
                bRestartButtonHit = true;

                // Fires on this controller's trigger or the Activate button, both counted only on
                // the frame they are pressed.
                if (activateInput(index))
                {
                    canAcceptInput = false;

                    if (oculusScreenFadeOut != null)
                    {
                        oculusScreenFadeOut.StartFadeOut();
                        StartCoroutine(LoadLevelWithDelay(SceneManager.GetActiveScene().buildIndex, oculusScreenFadeOut.fadeTime));
                    }
                    else
                    {
                        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
                    }
                }
            }

            // Back to lobby 
            else if (hit.collider.gameObject == backToLobbyButton)
            {
                if (!bRestartButtonHit)
                {
                    restartLevelImage.color = normalImageColor;
                    restartLevelText.color = normalTextColor;
                }

                backToLobbyImage.color = highlightedImageColor;
                backToLobbyText.color = highlightedTextColor;

                if (!bExitGameHit)
                {
                    exitGameImage.color = normalImageColor;
                    exitGameText.color = normalTextColor;
                }

                bBackToLobbyHit = true;

                if (activateInput(index))
                {
                    canAcceptInput = false;

                    if (oculusScreenFadeOut != null)
                    {
                        oculusScreenFadeOut.StartFadeOut();
                        StartCoroutine(LoadLevelWithDelay(0, oculusScreenFadeOut.fadeTime));
                    }
                    else
                    {
                        SceneManager.LoadScene(0);
                    }
                }
            }

            // Exit Game Button
            else if (hit.collider.gameObject == exitGameButton)
            {
                if (!bRestartButtonHit)
                {
                    restartLevelImage.color = normalImageColor;
                    restartLevelText.color = normalTextColor;
                }

                if (!bBackToLobbyHit)
                {
                    backToLobbyImage.color = normalImageColor;
                    backToLobbyText.color = normalTextColor;
                }

                exitGameImage.color = highlightedImageColor;
                exitGameText.color = highlightedTextColor;

                // Lets controllers handled later in the frame skip resetting the Exit highlight.
                bExitGameHit = true;

                if (activateInput(index))
                {
                    canAcceptInput = false;
                    Application.Quit();
                }
            }

            else
            {
                if (!bRestartButtonHit)
                {
                    restartLevelImage.color = normalImageColor;
                    restartLevelText.color = normalTextColor;
                }

                if (!bBackToLobbyHit)
                {
                    backToLobbyImage.color = normalImageColor;
                    backToLobbyText.color = normalTextColor;
                }

                if (!bExitGameHit)
                {
                    exitGameImage.color = normalImageColor;
                    exitGameText.color = normalTextColor;
                }
            }
        }
    }

    /// <summary>
    /// Coroutine that holds the scene switch for delay seconds. It runs on this MonoBehaviour, so
    /// deactivating its GameObject or destroying it first would stop the load.
    /// </summary>
    IEnumerator LoadLevelWithDelay(int levelIndex, float delay)
    {
        yield return new WaitForSeconds(delay);

        SceneManager.LoadScene(levelIndex);
    }

    /// <summary>
    /// Used by the camera path. With tracked objects assigned, a trigger press on any active
    /// controller counts, and then the Activate button is checked. With the array null, only
    /// Activate counts, so both branches accept Activate.
    /// </summary>
    bool activateInput()
    {

        if (steamVR_TrackedObjects != null)
        {
            foreach (SteamVR_TrackedObject steamVR_TrackedObject in steamVR_TrackedObjects)
            {
                if (steamVR_TrackedObject.isActiveAndEnabled && SteamVR_Controller.Input((int)steamVR_TrackedObject.index).GetPressDown(SteamVR_Controller.ButtonMask.Trigger))
                    return true;
            }

            if (Input.GetButtonDown("Activate"))
            {
                return true;
            }
        }
        else if (Input.GetButtonDown("Activate"))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Used by the controller path: only the trigger of the device at this index counts, plus the
    /// Activate button.
    /// </summary>
    bool activateInput(int index)
    {

        if (SteamVR_Controller.Input(index).GetPressDown(SteamVR_Controller.ButtonMask.Trigger))
            return true;

        if (Input.GetButtonDown("Activate"))
        {
            return true;
        }

        return false;
    }
}
