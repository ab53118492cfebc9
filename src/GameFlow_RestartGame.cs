/*
 * Keyboard shortcuts for loading scenes and exiting. Holding L and pressing 0 or 1 loads build
 * scene 0 or 11, fading first when an OVR fade component exists or the loaded VR device is OpenVR.
 * Holding Escape exits. Every scene-loading path sets finalCumulativeTime to zero just before
 * loading, so the cumulative time starts over.
 */
using UnityEngine;
using System.Collections;
using System.Diagnostics;

public class GameFlow_RestartGame : MonoBehaviour
{
    OVR_ScreenFadeOut ovr_ScreenFadeOut;
    
    void Start()
    {
        ovr_ScreenFadeOut = FindObjectOfType<OVR_ScreenFadeOut>();
    }

    void Update()
    {
        if( Input.GetKey("l") )
        {
            if ( Input.GetKeyDown("0") )
            {
                // Looked up again at the key press so the coroutine uses the fade object that
                // exists in the current scene.
                ovr_ScreenFadeOut = FindObjectOfType<OVR_ScreenFadeOut>();
                if( ovr_ScreenFadeOut != null || UnityEngine.VR.VRSettings.loadedDeviceName == "OpenVR" )
                {
                    StartCoroutine(LoadLevelSequence(0));
                }
                else
                {
                    DataManager_CurrentLevelStats.finalCumulativeTime = 0.0f;
                    UnityEngine.SceneManagement.SceneManager.LoadScene(0);
                }
            }
            else if( Input.GetKeyDown("1") )
            {
                ovr_ScreenFadeOut = FindObjectOfType<OVR_ScreenFadeOut>();
                if( ovr_ScreenFadeOut != null || UnityEngine.VR.VRSettings.loadedDeviceName == "OpenVR" )
                {
                    StartCoroutine(LoadLevelSequence(11));
                }
                else
                {
                    DataManager_CurrentLevelStats.finalCumulativeTime = 0.0f;
                    UnityEngine.SceneManagement.SceneManager.LoadScene(11);
                }
            }
        }

        // Checks for the escape out of the thing.
        if ( Input.GetKey(KeyCode.Escape) )
        {
            // In the editor Application.Quit is ignored; in a build, preferences are saved and
            // then the process is killed outright.
            if (Application.isEditor)
            {
                Application.Quit();
            }
            else
            {
                PlayerPrefs.Save();
                Process.GetCurrentProcess().Kill();
            }
        }
    }

    IEnumerator LoadLevelSequence( int levelToLoad )
    {
        if ( ovr_ScreenFadeOut != null )
        {
            ovr_ScreenFadeOut.StartFadeOut();
            // Waits for the component's own fadeTime; when the OpenVR check also passes, the
            // SteamVR fade runs afterwards and its two seconds are added.
            yield return new WaitForSeconds(ovr_ScreenFadeOut.fadeTime);
        }

        if (UnityEngine.VR.VRSettings.loadedDeviceName == "OpenVR")
        {
            // Fades the headset view to black over two seconds before the scene loads.
            SteamVR_Fade.View(Color.black, 2.0f);
            yield return new WaitForSeconds(2.0f);
        }
        DataManager_CurrentLevelStats.finalCumulativeTime = 0.0f;
        UnityEngine.SceneManagement.SceneManager.LoadScene(levelToLoad);
    }
}
