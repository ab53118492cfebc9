using UnityEngine;

/// <summary>
/// Pulses this renderer's emission between black and the colour read from its material at Start.
/// </summary>
public class PulseEmissive : MonoBehaviour {

	private Renderer rend;
	private Material mat;
	private Color baseColor = Color.black;
	private Color finalColor;
	private float t;
	private Color emissiveColor;

	private bool colorIsIncreasing = true;

	void Start () {
		rend = GetComponent<Renderer> ();
		mat = rend.material;
		finalColor = mat.GetColor ("_EmissionColor");

	}

	void Update () {
		if (t >= 0.98 && colorIsIncreasing){ 
			colorIsIncreasing = false;
			t = 0;
		}
		if (t >= 0.7 && colorIsIncreasing == false){ 
			colorIsIncreasing = true;
			// The fall ends at 70% toward black, which is 30% brightness, so restarting the rise
			// at 1 − 0.7 = 0.3 keeps the colour continuous.
			t = 1-t; //This makes the alpha transitions smoother
		}

		// Halving deltaTime makes a full rise from 0 to 0.98 take about two seconds.
		t += Time.deltaTime/2;
		if (colorIsIncreasing) {
			emissiveColor = Color.Lerp (baseColor, finalColor, t);
			mat.SetColor ("_EmissionColor", emissiveColor);
		} else {
			emissiveColor = Color.Lerp (finalColor, baseColor, t);
			mat.SetColor ("_EmissionColor", emissiveColor);
		}
	}
}
