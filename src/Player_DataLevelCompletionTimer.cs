using UnityEngine; 
 
/// <summary>
/// Level stopwatch that counts while runTimer is set and keeps a formatted copy of the time.
/// </summary>
public class Player_DataLevelCompletionTimer : MonoBehaviour 
{ 
	public float myTimer;
	public string myTimerString;
	public bool runTimer;

	// Running within the inspector for testing purposes ONLY
	public void StartTimer ( ) 
	{ 
		runTimer = true;
	} 

	public void StopTimer ( ) 
	{ 
		runTimer = false;
	} 
 
	// Use this for initialization 
	void Start () 
	{ 
         
	} 
 
	public void ResetTimer () 
	{ 
		myTimer = 0.0f;
		myTimerString = "00:00:00";
	} 
	
	// Update is called once per frame 
	void Update () 
	{ 
		if (runTimer)
		{ 
			myTimer += Time.deltaTime; 
			ApplyTimers (myTimer); 
		} 
	} 
	
	// convert timer data to string 'MM:SS:MS'
	public void ApplyTimers (float myTimer) 
	{ 
		System.TimeSpan ts = System.TimeSpan.FromSeconds(myTimer); 
		myTimerString = string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Minutes, ts.Seconds, ts.Milliseconds / 10); 
	} 
} 
