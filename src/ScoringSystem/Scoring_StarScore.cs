/*
 * Shows a star rating by dimming every Image under this object to quarter opacity, then making the
 * first starRanking of them opaque.
 */
using UnityEngine;
using UnityEngine.UI;


namespace ScoringSystem{
	public class Scoring_StarScore : MonoBehaviour {

		private Image[] starImages;

		// Use this for initialization
		void Start () {

			//Get all star images from children
			starImages = GetComponentsInChildren<Image>();

		}

		public void ActivateStars(int starRanking){
		
			foreach (Image img in starImages) {
				img.color = new Color(img.color.r, img.color.g, img.color.b, 0.25f);
			}

			// Needs Start to have filled starImages and starRanking no higher than their count; 0
			// leaves every star dim.
			for (int i = starRanking; i > 0; i--) {

				starImages [i - 1].color = new Color (starImages [i - 1].color.r, starImages [i - 1].color.g,
					starImages [i - 1].color.b, 1f);

			}

		}


		public void ResetValues(){
		
			foreach (Image img in starImages) {
				img.color = new Color(img.color.r, img.color.g, img.color.b, 0.25f);
			}

		}

	}

}
