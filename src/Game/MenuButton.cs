/*
 * Implements one menu entry: it shows an icon and a sliding label configured from a
 * ContentMapping, and forwards clicks to its parent Menu by ButtonType. The label moves between x
 * = -LabelSize (hidden) and x = 0 (shown). OpenLabel and CloseLabel either snap it there or start
 * a FloatEasing, which Update advances after an optional delay. Update deactivates the label
 * container when a close animation finishes.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityTools.UI;
using UnityTools.Core;
using UnityTools.Utils;
using UnityTools.Easing;

namespace Game
{
	public class MenuButton : MonoBehaviour
	{
		public const float                  IconSize = 48.0f;
		public const float                  LabelSize = 225.0f;
		public const float                  OpenTime = 0.3f;

		public const float                  OpenAnimationTime = 0.3f;
		public const float                  CloseAnimationTime = 0.3f;
		public const EasingType             OpenAnimationEasingType = EasingType.OutCubic;
		public const EasingType             CloseAnimationEasingType = EasingType.OutCubic;

		public Image                        iconImage;
		public Image                        iconBackground;
		public GameObject                   labelContainer;
		public RectTransform                labelRt;
		public Image                        labelImage;
		public Text                         labelText;
		public Sprite[]						iconSprites;

        private RectTransform               rectTransform;
		/// <summary>
		/// Target state of the label. It is set as soon as an open or close is requested, before
		/// any animation finishes.
		/// </summary>
		private bool                        labelOpened;
		private Menu                        parentMenu;
		private bool                        selected;
		private Color                       normalColor;
		private Color                       selectedColor;
        private Color                      textNornalColor;
        private Color                      textSelectedColor;
        private FloatEasing                 labelEasing;
        private float                       labelDelay;
		private ContentMapping              contentMapping;

		public void Init(ContentMapping contentMapping, Menu parentMenu)
		{
			this.contentMapping = contentMapping;
			this.parentMenu = parentMenu;

			InitLabelContent();
			// Snaps the label to its hidden position without animation, so each new button starts
			// collapsed.
			CloseLabel();
        }

		public ContentMapping ContentMapping
		{
			get
			{
				return contentMapping;
			}
		}

		public bool Selected
		{
			get
			{
				return selected;
			}

			set
			{
				if (selected != value)
				{
					selected = value;
					// Only the label background and text colours change, and only when the value
					// actually flips.
					labelImage.color = selected ? selectedColor : normalColor;
					labelText.color = selected ? textSelectedColor : textNornalColor;

				}
			}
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

		public bool LabelOpened
		{
			get
			{
				return labelOpened;
			}
		}

		public string ButtonType
		{
			get
			{
				return contentMapping.ButtonType;
			}
		}

		public void OpenLabel(bool animated = false, float delay = 0)
		{
			labelOpened = true;

			if (!animated)
			{
				// Clearing the easing stops an animation in progress from overriding the snapped
				// position.
				labelEasing = null;
				labelContainer.SetActive(true);
				labelRt.anchoredPosition = new Vector2(0, 0);
			}
			else
			{
				StartOpenAnimation(delay);
			}
		}

		public void CloseLabel(bool animated = false, float delay = 0)
		{
			labelOpened = false;

			if (!animated)
			{
				labelEasing = null;
				labelContainer.SetActive(false);
				labelRt.anchoredPosition = new Vector2(-LabelSize, 0);
			}
			else
			{
				StartCloseAnimation(delay);
			}
		}

		public void IconClickHandler()
		{
			if (parentMenu != null)
			{
				parentMenu.MenuButtonClicked(ButtonType);
			}
		}

		public void LabelClickHanlder()
		{
			if (parentMenu != null)
			{
				parentMenu.MenuButtonClicked(ButtonType);
			}
		}

		/// <summary>
		/// With parentMenu cleared, both click handlers stop forwarding.
		/// </summary>
		public void Release()
		{
			parentMenu = null;
		}

		private void InitLabelContent()
		{
			// The mapping's Icon overrides ButtonType as the sprite name. If no sprite in
			// iconSprites matches, the image keeps its existing sprite.
			string iconName = ButtonType;

			if (!string.IsNullOrEmpty(contentMapping.Icon))
			{
				iconName = contentMapping.Icon;
			}

			for (int i=0; i < iconSprites.Length; i++)
			{
				if(iconSprites[i].name == iconName)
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
				// Without a title, the label comes from a locale key built from ButtonType. The
				// colour below falls back the same way, reading a hex string from the locale.
				labelText.text = Locale.GetString("MenuButton.Label." + ButtonType);
			}
			if (!string.IsNullOrEmpty(contentMapping.Color))
			{
				labelImage.color = ColorUtils.HexToColor(contentMapping.Color);
			}
			else
			{
				labelImage.color = ColorUtils.HexToColor(Locale.GetString("MenuButton.Color." + ButtonType));
			}
			// The normal colours are captured after configuration, so deselecting restores the
			// mapping's own colour.
			normalColor = labelImage.color;
			selectedColor = ColorUtils.HexToColor("fdeecf");

            textNornalColor = labelText.color;
            textSelectedColor = ColorUtils.HexToColor("483733");
        }

		private void StartOpenAnimation(float delay)
		{
			labelContainer.SetActive(true);
			labelDelay = delay;
			// Easing starts from the current x, so an open that interrupts a close continues from
			// where the label is.
			labelEasing = new FloatEasing(labelRt.anchoredPosition.x, 0, OpenTime, OpenAnimationEasingType);
		}

		private void StartCloseAnimation(float delay)
		{
			labelDelay = delay;
			// The container stays active during the close and is hidden by Update when the easing
			// ends.
			labelEasing = new FloatEasing(labelRt.anchoredPosition.x, -LabelSize, CloseAnimationTime, CloseAnimationEasingType);
		}

		private void Update()
		{
			// The delay counts down fully before the easing advances at all.
			if (labelDelay > 0)
			{
				labelDelay -= Time.deltaTime;
			}
			else if (labelEasing != null)
			{
				if (labelEasing.Update())
				{
					labelRt.anchoredPosition = new Vector2(labelEasing.Value, 0);
				}
				else
				{
					labelEasing = null;

					if (!labelOpened)
					{
						labelContainer.SetActive(false);
					}
				}
			}
		}
	}
}
