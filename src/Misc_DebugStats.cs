/*
 * Toggles this object's Canvas with F12, accepting a toggle only when more than a second has
 * passed since the previous toggle or since start.
 */
using UnityEngine; 
 
public class Misc_DebugStats : MonoBehaviour 
{ 
	Canvas myCanvas; 
	
	float currentTimeTicker = 0.0f;
	float delayTime = 1.0f;
	
	bool visible = true;
	
	void Start () 
	{ 
		myCanvas = GetComponent<Canvas>(); 
	} 
		
	void Update () 
	{ 
		currentTimeTicker += Time.deltaTime;
		
		if(Input.GetKeyDown (KeyCode.F12) && currentTimeTicker > delayTime) 
		{ 
			visible = !visible; 
			
			if(visible) 
			{ 
				myCanvas.enabled = true; 
			} 
			
			else 
			{ 
				myCanvas.enabled = false; 
			} 
			
			currentTimeTicker = 0.0f; 
		} 
	} 
} 
