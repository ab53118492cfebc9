/*
 * Loads a scene by build index, for a UI button to call.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuButtonLevelSelect : MonoBehaviour {

	public void LoadSelectedLevel (int levelIndex)
	{
		SceneManager.LoadScene (levelIndex);
	}
}
