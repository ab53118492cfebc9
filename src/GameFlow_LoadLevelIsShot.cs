/*
 * Turns a shootable object into a level selector. When isShot arrives (it is private, so it is
 * called by name through Unity messaging), it works out a scene build index from the chosen
 * option. It then fades out the shooter's screen if it can and loads that scene. whoShot must be
 * called first to record the player, because the fade component is looked up under that player.
 * The flag lets only the first accepted shot start loading.
 */
using UnityEngine;
using System.Collections;

public class GameFlow_LoadLevelIsShot : MonoBehaviour
{
    int levelToLoad;
    OVR_ScreenFadeOut ovr_FadeScreenOut;
    bool loadLevelInitiated;
    GameObject playerRef;

    public enum LoadLevelOptions 
    {
        ReplayCurrentLevel,
        NextLevel,
        BackToLobby
    }

    public LoadLevelOptions myLoadLevelOption;

    /* ===================================================================== */
    /* 
     * Name: isShot
     * 
     * ===================================================================== */
    void isShot(Vector3 pos)
    {
        if( loadLevelInitiated == false )
        {
            switch( myLoadLevelOption )
            {
                case LoadLevelOptions.BackToLobby:
                    levelToLoad = 0;
                    break;
                case LoadLevelOptions.NextLevel:
                    // The next level is the next build index; for example, from scene 3 this
                    // targets 4.
                    levelToLoad = UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex + 1;
                    break;
                case LoadLevelOptions.ReplayCurrentLevel:
                    levelToLoad = UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;
                    break;
                default:
                    break;
            }

            // Needs playerRef from whoShot; the fade component may be missing, and
            // LoadLevelSequence allows for that.
            ovr_FadeScreenOut = playerRef.gameObject.GetComponentInChildren<OVR_ScreenFadeOut>();

            // Rejects indexes past the last scene in build settings. For example, with 12 scenes,
            // NextLevel from index 11 gives 12 and returns without setting the flag, so later
            // shots are checked again.
            if( ((UnityEngine.SceneManagement.SceneManager.sceneCountInBuildSettings- 1) < levelToLoad ) ) { return; }
            loadLevelInitiated = true;
            StartCoroutine(LoadLevelSequence());           
        }      
    }

    /* ===================================================================== */
    /* 
     * Name: LoadLevelSequence
     * 
     * ===================================================================== */
    IEnumerator LoadLevelSequence()
    {
        if( ovr_FadeScreenOut != null )
        {
            ovr_FadeScreenOut.StartFadeOut();
            // Waits a fixed three seconds for the fade before loading; with no fade component the
            // scene loads at once.
            yield return new WaitForSeconds(3.0f);
        }

        UnityEngine.SceneManagement.SceneManager.LoadScene(levelToLoad);
    }

    /* ===================================================================== */
    /* 
     * Name: whoShot
     * 
     * ===================================================================== */
    public void whoShot( GameObject player )
    {
        playerRef = player;
    }
}
