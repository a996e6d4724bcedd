/*
 * Shows solar power as a watt label and a slider. GameSlunce passes the rounded power and its
 * fraction of the maximum.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class SlunceProgressPanel : MonoBehaviour
	{
		[SerializeField]
		Slider powerSlider = null;
		
		[SerializeField]
		Text powerText = null;

		public void SetPower(float value, float progressValue)
		{
            powerText.text = value + " W";
            powerSlider.value = progressValue;
		}

	}
}
