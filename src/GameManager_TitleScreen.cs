/*
 * Frees and shows the mouse cursor on start, and loads the scene at build index 1 when Return is
 * pressed.
 */
using UnityEngine; 
using KoboldFramework.Actors; 
using UnityEngine.SceneManagement; 

public class GameManager_TitleScreen : MonoBehaviour 
{ 
	private void Start() 
    { 
		Cursor.lockState = CursorLockMode.None; 
        Cursor.visible = true; 
	}

	private void Update() 
    { 
		if(Input.GetKeyDown("return")) 
        { 
			SceneManager.LoadScene(1); 
		} 
	} 
} 
