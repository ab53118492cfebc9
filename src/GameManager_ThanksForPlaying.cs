/*
 * On start, enables the camera rig that matches the loaded VR device. Ten seconds later it returns
 * to the scene at build index 0. The return first fades out through an OVR_ScreenFadeOut if one
 * exists, then fades through SteamVR_Fade when the device is OpenVR. It then resets the cumulative
 * time in DataManager_CurrentLevelStats and loads the scene. When neither fade is available, it
 * loads the scene directly.
 */
using UnityEngine; 
using System.Collections; 
using System.Collections.Generic; 
using KoboldFramework.Actors; 
using UnityEngine.SceneManagement; 

public class GameManager_ThanksForPlaying : MonoBehaviour { 

    private OVR_ScreenFadeOut ovr_ScreenFadeOut; 
public GameObject oculusCamera;
public GameObject viveCamera;

    void Start() { 
        if (UnityEngine.VR.VRSettings.loadedDeviceName == "Oculus")
        {
 oculusCamera.SetActive(true);
            viveCamera.SetActive(false);
        }
        else if (UnityEngine.VR.VRSettings.loadedDeviceName == "OpenVR")
        {
            viveCamera.SetActive(true);
            oculusCamera.SetActive(false);
            SteamVR_Fade.View(Color.clear, 2);
        }
        else // ERROR, something went wrong finding VR headset. Will pick oculus by default
        {
            oculusCamera.SetActive(true);
            viveCamera.SetActive(false);
        }
         
        ovr_ScreenFadeOut = FindObjectOfType<OVR_ScreenFadeOut>(); 
        // Invoke looks the method up by its string name, so renaming LoadMainMenu without updating
        // this string stops the return to the menu.
        Invoke("LoadMainMenu", 10.0f); 
    } 
 
    void LoadMainMenu() 
    {
        ovr_ScreenFadeOut = FindObjectOfType<OVR_ScreenFadeOut>(); 
        if(ovr_ScreenFadeOut != null || UnityEngine.VR.VRSettings.loadedDeviceName == "OpenVR")
        {
        StartCoroutine(LoadLevelSequence(0)); 
            
        }
        else
        {
            SceneManager.LoadScene(0);
        }
     
    }
    
    IEnumerator LoadLevelSequence(int levelToLoad)
    {
        if (ovr_ScreenFadeOut != null)
        {
            ovr_ScreenFadeOut.StartFadeOut(); 
            yield return new WaitForSeconds(ovr_ScreenFadeOut.fadeTime);
        }

        // For OpenVR the view fades to black over 2 seconds and the coroutine waits the same 2
        // seconds, so the load happens once the screen is dark.
        if (UnityEngine.VR.VRSettings.loadedDeviceName == "OpenVR")
        {
            SteamVR_Fade.View(Color.black, 2);
            yield return new WaitForSeconds(2);
        }
        DataManager_CurrentLevelStats.finalCumulativeTime = 0.0f;
        SceneManager.LoadScene(levelToLoad);
    }
}
