using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Receives "Highlight" from Player_HighlightUI on each frame this UIButton is aimed at, shows the
/// button highlighted, and shows it normal again once a frame passes without it.
/// </summary>
public class UI_HighlightButton : MonoBehaviour
{
	public Color normalColor = Color.grey;
	public Color highlightedColor = Color.green;

	private Image buttonImage;
	private bool isHighlighted;

	void Start ()
	{
		buttonImage = GetComponent<Image>();
		buttonImage.color = normalColor;
	}

	public void Highlight (bool highlighted)
	{
		isHighlighted = highlighted;
		buttonImage.color = highlighted ? highlightedColor : normalColor;
	}

	// Player_HighlightUI aims in LateUpdate, so a highlight not renewed since the last frame ends here
	void Update ()
	{
		if (!isHighlighted)
		{
			buttonImage.color = normalColor;
		}
		isHighlighted = false;
	}
}
