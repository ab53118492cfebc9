/*
 * Saves a screenshot to the persistent data folder when G is pressed, scaled up by
 * factorToIncreaseResolution.
 */
using UnityEngine; 
using System.IO;

public class Misc_CaptureScreenshot : MonoBehaviour 
{
	public int factorToIncreaseResolution;
	public int imageNumber = 0;
		
	void Update () 
	{
		if (Input.GetKeyDown("g"))
		{
			TakeScreenshot();
		}
	}
	
	private void TakeScreenshot()
	{
		// Existing names are skipped by recursing with the next number; if Screenshot_0 and
		// Screenshot_1 exist, the file becomes Screenshot_2.png.
		if (File.Exists(Application.persistentDataPath + "/Screenshot_" + imageNumber.ToString() + ".png"))
		{
			imageNumber++;
			TakeScreenshot();
		}
		else
		{
			Application.CaptureScreenshot(Application.persistentDataPath + "/Screenshot_" + imageNumber.ToString() + ".png", factorToIncreaseResolution);
		}
	}
} 
