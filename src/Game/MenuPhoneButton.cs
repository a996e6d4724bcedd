/*
 * Sets up one menu button from a ContentMapping by choosing its icon, label and background color,
 * and forwards clicks to the owning MenuPhone as the mapping's ButtonType.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityTools.UI;
using UnityTools.Core;
using UnityTools.Utils;
using UnityTools.Easing;

namespace Game
{
	public class MenuPhoneButton : MonoBehaviour
	{
		public Image       iconImage;
		public Image       background;
		public Text		   labelText;
		public Sprite[]    iconSprites;

		private MenuPhone  parentMenu;
		private ContentMapping contentMapping;

		public void Init(ContentMapping contentMapping, MenuPhone parentMenu)
		{
			this.contentMapping = contentMapping;
			this.parentMenu = parentMenu;

			InitLabelContent();
		}

		public ContentMapping ContentMapping
		{
			get
			{
				return contentMapping;
			}
		}

		public string ButtonType
		{
			get
			{
				return contentMapping.ButtonType;
			}
		}

		public void ClickHanlder()
		{
			// parentMenu is null before Init and after Release, so clicks at those times do
			// nothing.
			if (parentMenu != null)
			{
				parentMenu.MenuButtonClicked(ButtonType);
			}
		}

		public void Release()
		{
			parentMenu = null;
		}
		private void InitLabelContent()
		{
			// The mapping's Icon overrides ButtonType as the sprite name; if no sprite in
			// iconSprites has that name, the image keeps its current sprite.
			string iconName = ButtonType;
			if (!string.IsNullOrEmpty(contentMapping.Icon))
			{
				iconName = contentMapping.Icon;
			}
			for (int i = 0; i < iconSprites.Length; i++)
			{
				if (iconSprites[i].name == iconName)
				{
					iconImage.sprite = iconSprites[i];
					break;
				}
			}

			if (!string.IsNullOrEmpty(contentMapping.Title))
			{
				labelText.text = contentMapping.Title;
			}
			else
			{
				// Without a title or color, both fall back to localized strings keyed by
				// ButtonType, and the color string is read as hex.
				labelText.text = Locale.GetString("MenuButton.Label." + ButtonType);
			}

			if (!string.IsNullOrEmpty(contentMapping.Color))
			{
				background.color =  ColorUtils.HexToColor(contentMapping.Color);
			}
			else
			{
				background.color = ColorUtils.HexToColor(Locale.GetString("MenuButton.Color." + ButtonType));
			}
		}
	}
}
