using UnityEngine; 
 
/// <summary>
/// Locks and hides the cursor and sets fullscreen 1920x1080 for play.
/// </summary>
public class Misc_LockHideCursor : MonoBehaviour 
{ 
	// Use this for initialization 
	void Start () 
    { 
        // Set the window mode 
        Cursor.lockState = CursorLockMode.Locked; 
        Cursor.visible = false; 
        Screen.SetResolution(1920, 1080, true);
    } 
   
	// Update is called once per frame 
	void Update () 
    { 
	    // Escape releases the cursor before quitting; Fire1 locks it again after it was freed.
	    if(Input.GetButton("Escape")) 
        { 
		    Cursor.lockState = CursorLockMode.None; 
		    Cursor.visible = true; 
		    Application.Quit(); 
	    } 
		if(Input.GetButton("Fire1")) 
        { 
		    Cursor.lockState = CursorLockMode.Locked; 
		    Cursor.visible = false; 
		} 
	} 
}
