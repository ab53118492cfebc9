/*
 * Every frame after Update, casts a ray along this object's forward axis and sends "Highlight"
 * with true to any hit object tagged "UIButton".
 */
using UnityEngine;
using UnityEngine.UI;

public class Player_HighlightUI : MonoBehaviour
{
	// References
	private Ray ray;
	private RaycastHit hit;

	// Update is called once per frame
	void LateUpdate ()
	{
		ray = new Ray(transform.position, transform.TransformVector(Vector3.forward));
		if(Physics.Raycast(ray, out hit))
		{
			if(hit.transform.gameObject.tag.Equals("UIButton"))
			{
				hit.transform.SendMessage("Highlight", true);
			}
		}
	}
}
