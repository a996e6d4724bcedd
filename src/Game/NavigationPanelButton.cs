/*
 * Wraps a Text label whose setter re-runs the HorizontalLayoutAlign on the same object, fetched
 * once and cached, so the layout follows each new text.
 */
using UnityEngine;
using UnityTools.UI;
using UnityEngine.UI;

namespace Game
{
	public class NavigationPanelButton : MonoBehaviour
	{
		public Text text;

		private HorizontalLayoutAlign horizontalLayoutAlign;

		public string Text
		{
			get {
				return text.text;
			}
			set {
				text.text = value;
				HorizontalLayoutAlign.UpdateLayout();
			}
		}

		public HorizontalLayoutAlign HorizontalLayoutAlign
		{
			get
			{
				if (this.horizontalLayoutAlign == null)
				{
					this.horizontalLayoutAlign = GetComponent<HorizontalLayoutAlign>();
				}
				return horizontalLayoutAlign;
			}
		}
	}

}
