/*
 * Lets the player pick a gun hand by gazing at a button and pressing a controller trigger. The
 * choice is stored in PlayerPrefs under "GunHandDominance" as "right" or "left". Start colors the
 * two buttons from the saved value. While the player stays in this trigger volume, OnTriggerStay
 * first caches the player's perspective camera, movement component and EyeDominanceToggle, then
 * raycasts from that camera on later calls. Gazing at a button fills its slider, and a trigger
 * press commits the choice, recolors the button, informs the toggle and hides gunSelectionBarrier.
 * Update shows the barrier again while no choice is saved and movementModeBarrier is inactive.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Player_EyeDominanceSelection : MonoBehaviour {

	public GameObject parentCanvas;
	public GameObject leftHandedButton;
	public GameObject rightHandedButton;
	public Image leftHandedImage;
	public Image rightHandedImage;
	public GameObject gunSelectionBarrier;
	public GameObject movementModeBarrier;

	public float gazeTime = 1.0f;
	//references
	private Ray ray;
	private RaycastHit hit = new RaycastHit();
	private Camera[] cameraReferences;
	private Camera cameraReference;
	private Lorvirex.EyeDominanceToggle eyeDominanceToggle;
	private Slider rightHandedSlider;
	private Slider leftHandedSlider;
	private float rightHandedProgress;
	private float leftHandedProgress;
	private Text rightHandedText;
	private Text leftHandedText;
	private string currentActiveMode;
	private OmniMovementComponent omniMovementComponent;
	private bool canAcceptInput = true;
	private SteamVR_TrackedObject[] steamVR_TrackedObjects;

	// Use this for initialization
	void Start ()
	{
		rightHandedSlider = rightHandedButton.GetComponentInChildren<Slider>();
		rightHandedText = rightHandedButton.GetComponentInChildren<Text>();
		leftHandedSlider = leftHandedButton.GetComponentInChildren<Slider>();
		leftHandedText = leftHandedButton.GetComponentInChildren<Text>();
		// These are the defaults when the saved value is neither "right" nor "left": both buttons
		// grey, with only the right slider full.
		rightHandedProgress = 1.0f;
		rightHandedSlider.value = rightHandedProgress;
		rightHandedImage.color = Color.grey;
		rightHandedText.color = Color.black;
		leftHandedProgress = 0.0f;
		leftHandedSlider.value = leftHandedProgress;
		leftHandedImage.color = Color.grey;
		leftHandedText.color = Color.black;
		currentActiveMode = PlayerPrefs.GetString("GunHandDominance");
		if (currentActiveMode == "right") {
			rightHandedProgress = 1.0f;
			rightHandedSlider.value = rightHandedProgress;
			rightHandedImage.color = Color.green;
			rightHandedText.color = Color.white;
			leftHandedProgress = 0.0f;
			leftHandedSlider.value = leftHandedProgress;
			leftHandedImage.color = Color.grey;
			leftHandedText.color = Color.black;
		}
		else if (currentActiveMode == "left")
		{
			leftHandedProgress = 1.0f;
			leftHandedSlider.value = leftHandedProgress;
			leftHandedImage.color = Color.green;
			leftHandedText.color = Color.white;
			rightHandedProgress = 0.0f;
			rightHandedSlider.value = rightHandedProgress;
			rightHandedImage.color = Color.grey;
			rightHandedText.color = Color.black;
		}
	}

	void OnTriggerStay(Collider other)
	{
		if(other.tag == "Player")
		{
			// The first stay only caches references; raycasting begins on the next call.
			if(cameraReference == null)
			{
				cameraReferences = other.GetComponentsInChildren<Camera>();
				foreach(Camera c in cameraReferences)
				{
					// If several perspective cameras exist, the last one found is used.
					if(!c.orthographic)
					{
						cameraReference = c;
					}
				}
				omniMovementComponent = other.GetComponent<OmniMovementComponent>();
				eyeDominanceToggle = other.GetComponentInChildren<Lorvirex.EyeDominanceToggle>();
			}
			else
			{
				// The Ray constructor normalizes its direction, so scale picked up by
				// TransformVector does not change the cast.
				ray = new Ray(cameraReference.transform.position, cameraReference.transform.TransformVector(Vector3.forward));
				if (Physics.Raycast(ray, out hit))
				{
					if(hit.collider.gameObject == rightHandedButton)
					{
						// If left is the committed choice, its green highlight and full slider are
						// kept while the player looks at right.
						if(currentActiveMode != "left")
						{
							leftHandedProgress = 0.0f;
							leftHandedSlider.value = leftHandedProgress;
							leftHandedImage.color = Color.grey;
							leftHandedText.color = Color.black;
						}
						// The slider jumps straight to full rather than filling over time.
						rightHandedProgress = 1.0f;
						rightHandedSlider.value = rightHandedProgress;
						// The choice is only committed when a controller trigger is pressed while
						// this button is under the gaze.
						if(activateInput())
						{
							PlayerPrefs.SetString("GunHandDominance", "right");
							PlayerPrefs.Save();
							currentActiveMode = "right";
							rightHandedImage.color = Color.green;
							rightHandedText.color = Color.white;
							if(eyeDominanceToggle != null)
							{
								eyeDominanceToggle.RightEyeDominant();
							}
							// Hiding the barrier after a choice is what Update later checks
							// against, through the saved key.
							gunSelectionBarrier.SetActive(false);
						}
					}
					else if(hit.collider.gameObject == leftHandedButton)
					{
						if(currentActiveMode != "right")
						{
							rightHandedProgress = 0.0f;
							rightHandedSlider.value = rightHandedProgress;
							rightHandedImage.color = Color.grey;
							rightHandedText.color = Color.black; 
						}
						leftHandedProgress = 1.0f;
						leftHandedSlider.value = leftHandedProgress;
						if(activateInput())
						{
							PlayerPrefs.SetString("GunHandDominance", "left");
							PlayerPrefs.Save();
							currentActiveMode = "left";
							leftHandedImage.color = Color.green;
							leftHandedText.color = Color.white;
							if(eyeDominanceToggle != null)
							{
								eyeDominanceToggle.LeftEyeDominant();
							}
							gunSelectionBarrier.SetActive(false);
						}
					}
					else
					{
						// Looking away empties the sliders of uncommitted options but leaves the
						// colors alone.
						if(currentActiveMode != "left")
						{
							leftHandedProgress = 0.0f;
							leftHandedSlider.value = leftHandedProgress;
						}
						if(currentActiveMode != "right")
						{
							rightHandedProgress = 0.0f;
							rightHandedSlider.value = rightHandedProgress;
						}
					}
				}
			}
		}
	}

	void Update()
	{
		// The barrier returns only while the movement-mode barrier is inactive and no hand has
		// been saved yet.
		if(!movementModeBarrier.activeSelf)
		{
			if (!PlayerPrefs.HasKey("GunHandDominance"))
			{
				gunSelectionBarrier.SetActive(true);
			}
		}
	}

	/// <summary>
	/// The first call only builds the two-controller array from the SteamVR_ControllerManager under
	/// the cached movement component, and returns false. A choice therefore can never be committed
	/// on the first gazed frame. Later calls return true when either active controller reports a
	/// trigger press-down.
	/// </summary>
	bool activateInput()
	{
		if(steamVR_TrackedObjects == null)
		{
			var controllerManager = omniMovementComponent.GetComponentInChildren<SteamVR_ControllerManager>();
			steamVR_TrackedObjects = new SteamVR_TrackedObject[2];
			steamVR_TrackedObjects[0] = controllerManager.left.GetComponent<SteamVR_TrackedObject>();
			steamVR_TrackedObjects[1] = controllerManager.right.GetComponent<SteamVR_TrackedObject>();
			return false;
		}
		else
		{
			foreach(SteamVR_TrackedObject trackedObject in steamVR_TrackedObjects)
			{
				// GetPressDown is true only on the frame the trigger goes down, so holding it does
				// not repeat the commit.
				if(trackedObject.isActiveAndEnabled && SteamVR_Controller.Input((int)trackedObject.index).GetPressDown(SteamVR_Controller.ButtonMask.Trigger))
				{
					return true;
				}
			}
		}
		return false;
	}

	IEnumerator CanAcceptInputDelay()
	{
		// After half a second, canAcceptInput is set back to true.
		yield return new WaitForSeconds(0.5f);
		canAcceptInput = true;
	}
}
