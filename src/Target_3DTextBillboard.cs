using UnityEngine;
using System.Collections;

public class Target_3DTextBillboard : MonoBehaviour {

	private TextMesh textMesh;
	private Camera mainCamera;
	private bool AnimationIsFinished;
	public Color startCol;
	public Color targetCol;
	private float timer;
	private bool fadeDown;
	private bool fadeUp;
	private bool switchFade;
	private bool doneFading;
	private bool isAnimating;

	public Color finalCol = Color.white;
	public double blinkSpeed = 2.0;

	// Use this for initialization
	void Awake () {

		//TextMesh component
		textMesh = GetComponent<TextMesh>();

		//Main Camera
		mainCamera = Camera.main;

		//Fade In/Out init set up
		startCol = textMesh.color;
		// Both colours keep the text's RGB; only alpha differs, 0 for start and 1 for target.
		targetCol = textMesh.color;
		startCol.a = 0;
		targetCol.a = 1;
		textMesh.color = startCol;
		timer = 0;
		fadeDown = false;
		fadeUp = true;
		switchFade = false;

	}

	public void UpdateText(string txtString){
	
		textMesh.text = txtString;

	}

	// While animating, face the camera every frame
	void Update()
	{
		if(isAnimating)
			transform.LookAt ( transform.position + mainCamera.transform.rotation*Vector3.forward,
				mainCamera.transform.rotation*Vector3.up );
	}

	public void DetachFromParentTransform(){
	
		transform.parent = null;

	}
		
	/// <summary>
	/// Moves the text linearly from source to target over overTime seconds, fading alpha each
	/// frame, then destroys this object.
	/// </summary>
	private IEnumerator  AnimateUpwards(Vector3 source, Vector3 target, float overTime) {
		float startTime = Time.time;
		isAnimating = true;

		while (Time.time < startTime + overTime){
			transform.position = Vector3.Lerp(source, target, (Time.time - startTime)/overTime);
			AnimateAlpha ();
			yield return null;
		}

		transform.position = target;
		AnimationIsFinished = true;
		isAnimating = false;
		DestroyText ();
	}

	/// <summary>
	/// Fades in to alpha 1, then fades out; reaching 0.2 or below while fading down sets
	/// doneFading, so the fade never repeats.
	/// </summary>
	void AnimateAlpha(){

		if (doneFading)
			return;

		Color currentCol = textMesh.color;

		//Calculate time
		timer += Time.deltaTime * 2;

		if (currentCol.a >= 1) {

			if (fadeUp) {

				//Switch fade
				switchFade = true;
				fadeUp = false;
				fadeDown = true;

			}

		} else if (currentCol.a <= 0.2f) {

			if (fadeDown) {

				//Switch fade
				switchFade = true;
				fadeDown = false;
				fadeUp = true;

				//Finished fading
				doneFading = true;

			}

		}

		//If a switch started, reset the timer
		if (switchFade) {
			timer = 0;
			switchFade = false;
		}

		if (fadeUp) {
			currentCol.a = Mathf.Lerp (startCol.a, 1f, timer);
		} else if (fadeDown) {
			currentCol.a = Mathf.Lerp (targetCol.a, 0f, timer);
		}

		textMesh.color = currentCol;

	}

	public void PlayPointsAnimation(Camera cameraRef){

		//Reset text alpha to zero
		textMesh.color = startCol;

		//Get target text
		Vector3 target = transform.position;
		// Rises three units above the hit point over two seconds.
		target.y += 3.0f;

		//Get main camera ref (which was used to shoot the target)
		mainCamera = cameraRef;

		//Use coroutine to animate upwards/fade text (time passed in 2)
		StartCoroutine(AnimateUpwards(transform.position, target, 2.0f));


	}

	/// <summary>
	/// Only becomes true after the upward animation ends, just before the object is destroyed.
	/// </summary>
	public bool AnimationFinished(){

		return AnimationIsFinished;

	}

	public void DestroyText(){

		Destroy (this.gameObject);

	}

}
