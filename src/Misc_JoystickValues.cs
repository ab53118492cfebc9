/*
 * Each frame writes the horizontal and vertical input axes to this object's Text, formatted like
 * "(0.25 , -1.00)".
 */
using UnityEngine;
using UnityEngine.UI;

public class Misc_JoystickValues : MonoBehaviour 
{
	private Text joystickText;
	
	void Start ()
	{
		joystickText = GetComponent<Text>();
	}

	void Update ()
	{
		joystickText.text = "(" + Input.GetAxis ("Horizontal").ToString("0.00") + " , " + Input.GetAxis("Vertical").ToString("0.00") + ")";
	}
} 
