/*
 * Shows wind in m/s and power in MW on two labels and two sliders. Each setter takes the displayed
 * value and a separate slider value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class VitrProgressPanel : MonoBehaviour
	{
		[SerializeField]
		Slider windSlider = null;

		[SerializeField]
		Text windText = null;

		[SerializeField]
		Slider powerSlider = null;
		
		[SerializeField]
		Text powerText = null;

		public void SetPower(float value, float progressValue)
		{
            powerText.text = value + " MW";
            powerSlider.value = progressValue;
		}

		public void SetWind(float value, float progressValue)
		{
			windText.text = value + " m/s";
			windSlider.value = progressValue;
		}

	}
}
