/*
 * When the Player enters this trigger, logs the scene name and player position as an error and
 * then reloads the current scene.
 */
using UnityEngine; 
using UnityEngine.SceneManagement; 
 
public class Misc_KillY : MonoBehaviour 
 
{ 
	private void OnTriggerEnter (Collider other) 
	{ 
		if(other.tag == "Player") 
		{ 
			Debug.LogError(SceneManager.GetActiveScene().name + " Kill_Y activated at location: " + other.gameObject.transform.position); 

			SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
		} 
	} 
} 
