/*
 * Sets the panel's title, forces its ContentSizeFitter to size the text horizontally at once, then
 * widens the panel to the text width plus 20 units of padding.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class LocationPointLabelPanel : MonoBehaviour
	{
		public Text text;

		private RectTransform rectTransform;
		
		
		public void Init(string title)
		{
			text.text = title;
			text.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
			this.RectTransform.sizeDelta = new Vector2(text.GetComponent<RectTransform>().rect.width + 20f, RectTransform.sizeDelta.y);
		}
		
		public void Release()
		{
		}
		
		public RectTransform RectTransform
		{
			get
			{
				if (rectTransform == null)
				{
					rectTransform = GetComponent<RectTransform>();
				}
				return rectTransform;
			}
		}
		
	}
}
