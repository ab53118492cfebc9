/*
 * Trigger volume that loads the scene at build index levelToLoad when an object tagged Player
 * enters, at most once per instance. If the player has an OVR_ScreenFadeOut in its children, a
 * coroutine starts that fade and waits its fadeTime before loading. Otherwise the scene loads at
 * once.
 */
using UnityEngine; 
using System.Collections;
using UnityEngine.SceneManagement; 
 
public class GameManager_LevelSelect : MonoBehaviour { 
    public int levelToLoad;
    private OVR_ScreenFadeOut ovr_FadeScreenOut;

    private bool loadLevelInitiated = false; 

    private void OnTriggerEnter(Collider other) { 
        if (other.tag == "Player") { 
             if (!loadLevelInitiated)
             {
                 ovr_FadeScreenOut = other.gameObject.GetComponentInChildren<OVR_ScreenFadeOut>();

                 // Build indices run from 0 to sceneCountInBuildSettings - 1. With 5 scenes,
                 // levelToLoad 5 returns here before the flag is set, so a later entry can try
                 // again.
                 if (SceneManager.sceneCountInBuildSettings - 1 < levelToLoad) 
                 { 
                     return; 
                 }

                 loadLevelInitiated = true;

                if(ovr_FadeScreenOut != null)
                {
                 StartCoroutine(LoadLevelSequence());
                }
                else
                {
                 SceneManager.LoadScene(levelToLoad); 
                }
             }
        } 
    } 

    IEnumerator LoadLevelSequence()
    {
        if (ovr_FadeScreenOut != null)
        { 
            ovr_FadeScreenOut.StartFadeOut(); 
        }
        yield return new WaitForSeconds(ovr_FadeScreenOut.fadeTime); 
        
         SceneManager.LoadScene(levelToLoad); 
    }

} 
