/*
 * Toggles one filter caption. Flipping IsOn recolors the text and icon, records the caption as
 * shown or hidden in FilterPanel's static set, and activates or deactivates every object in that
 * group.
 */
using UnityEngine;
using System.Collections.Generic;


using UnityEngine.UI;

namespace Game
{
	public class FilterSwitchButton : MonoBehaviour
	{
		public Text text;
		public Image icon;

		private List<FilterObject> objects;
		private string caption;
		private bool isOn = true;

		public void Init(string caption, List<FilterObject> objects, bool startOn)
		{
			this.caption = caption;
			this.text.text = caption.ToUpper();
			this.objects = objects;
			// isOn starts true, so only an off start needs the setter; setting it to true would
			// change nothing.
			if (startOn == false)
			{
				IsOn = false;
			}
		}
		
		public void ClickHandler()
		{
			IsOn = !IsOn;
		}
		
		public bool IsOn
		{
			get { return isOn; }
			set
			{
				if (isOn != value)
				{
					isOn = value;
					if (isOn == true)
					{
						this.text.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
						this.icon.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
						FilterPanel.ShowCaption(caption);
					}
					else
					{
						// Alpha 0.2 dims the switch to mark its group as off.
						this.text.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
						this.icon.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
						FilterPanel.HideCaption(caption);
					}
					
					if (objects != null)
					{
						for (int i = 0; i < objects.Count; ++i)
						{
							objects[i].gameObject.SetActive(isOn);
						}
					}
				}
			}
		}


		
	}
}
