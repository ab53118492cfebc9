using UnityEngine;

public class changeColor : MonoBehaviour {

	private Renderer rend;
	private Color randomColor;

	void Start (){
		rend = GetComponent<Renderer> ();
	}


	void Update () {

		if(Input.GetKeyDown("c")){
			// Each channel is 0 to 255/64, about 0 to 4, so the colour can be brighter than 1.
			randomColor = new Color (Random.Range(0f,255f)/64.0f,Random.Range(0f,255f)/64.0f,Random.Range(0f,255f)/64.0f); //fit within hsv ranges allowed via globalillumination emissive
			// Updates the emission used by realtime global illumination for this renderer.
			DynamicGI.SetEmissive(rend, randomColor);
		}

	}
}
