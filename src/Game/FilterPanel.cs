/*
 * Drives a slide-in panel that lists one switch per distinct FilterObject caption, and keeps the
 * hidden captions in a static set that labels also read. InitLayers groups scene FilterObjects by
 * caption, seeds each switch from FilterConfig, and shows the toggle button only if any exist.
 * Open and Close start a 0.3-long position easing that Update applies each frame. Awake parks the
 * panel off to the side first.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityTools.Easing;

namespace Game
{
	public class FilterPanel : MonoBehaviour
	{
		/// <summary>
		/// Static copy of opened, set together with it in Open and Close.
		/// </summary>
		public static bool FilterPanelOpened = false;
		public Button filterPanelButton;
		public RectTransform content;
		public FilterSwitchButton switchButtonPrefab;
		private bool opened = false;


		private RectTransform rectTransform;
		private Vector2Easing animationEasing;
		private bool closing;

		/// <summary>
		/// A null set means nothing is hidden; InitLayers replaces it, clearing earlier state.
		/// </summary>
		private static HashSet<string> hiddenCaptions;
		public static FilterPanel Current;

		public static void HideCaption(string caption)
		{
			if (hiddenCaptions == null)
			{
				hiddenCaptions = new HashSet<string>();
			}
			hiddenCaptions.Add(caption);
		}
		
		public static void ShowCaption(string caption)
		{
			if (hiddenCaptions != null)
			{
				hiddenCaptions.Remove(caption);
			}
		}

		public static bool IsCaptionHidden(string caption)
		{
			if (hiddenCaptions == null)
			{
				return false;
			}
			return hiddenCaptions.Contains(caption);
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
		


		public void Open()
		{
			if (opened)
			{
				return;
			}
			FilterPanelOpened = true;
			opened = true;
			gameObject.SetActive(true);
			closing = false;
			// The easing starts from the current position, so opening during a close reverses
			// smoothly.
			animationEasing = new Vector2Easing(RectTransform.anchoredPosition, new Vector2(0f, RectTransform.anchoredPosition.y), 0.3f, EasingType.OutCubic);
		}

		public void Close()
		{
			if (!opened)
			{
				return;
			}
			FilterPanelOpened = false;
			opened = false;
			closing = true;
			// The target x is the panel's own width, matching the parked position that Awake sets.
			animationEasing = new Vector2Easing(RectTransform.anchoredPosition, new Vector2(RectTransform.rect.width, RectTransform.anchoredPosition.y), 0.3f, EasingType.OutCubic);
		}

		public void FilterButtonClickHandler()
		{
			if (opened)
			{
				Close();
			}
			else
			{
				Open();
			}
		}

		public void InitLayers()
		{
			hiddenCaptions = new HashSet<string>();
			FilterObject[] filterObjects = FindObjectsOfType<FilterObject>();
			// With no filterable objects, no switches are made and the toggle button stays hidden.
			if (filterObjects == null || filterObjects.Length == 0)
			{
				this.filterPanelButton.gameObject.SetActive(false);
				return;
			}
			Dictionary<string, List<FilterObject>> layers = new Dictionary<string, List<FilterObject>>();
			foreach (FilterObject filterObject in filterObjects)
			{
				if (!layers.ContainsKey(filterObject.caption))
				{
					layers[filterObject.caption] = new List<FilterObject>();
				}
				layers[filterObject.caption].Add(filterObject);
			}
			FilterConfig config = FindObjectOfType<FilterConfig>();
			foreach (KeyValuePair<string, List<FilterObject>> layer in layers)
			{
				// A caption starts visible unless the config has an option for it marked not
				// visible. Captions missing from the config default to on.
				bool visible = config == null || !config.options.Exists(option => option.caption == layer.Key && !option.visible);
				CreateSwitchButton(layer.Key, layer.Value, visible);
			}
			this.filterPanelButton.gameObject.SetActive(true);
		}
		
		#region MonoBehaviour
		
		private void Awake()
		{
			RectTransform.anchoredPosition = new Vector2(RectTransform.rect.width, RectTransform.anchoredPosition.y);
			this.opened = false;
			gameObject.SetActive(false);
			// Deactivates the template so it does not show; each clone is re-enabled in
			// CreateSwitchButton.
			switchButtonPrefab.gameObject.SetActive(false);
			filterPanelButton.gameObject.SetActive(false);
			Current = this;
		}
		
		private void Update()
		{
			if (animationEasing != null)
			{
				if (animationEasing.Update())
				{
					RectTransform.anchoredPosition = animationEasing.Value;
				}
				else
				{
					animationEasing = null;
					if (closing)
					{
						this.gameObject.SetActive(false);
					}
				}
			}
		}
		
		#endregion
		
		private void CreateSwitchButton(string caption, List<FilterObject> objects, bool isOn)
		{
			FilterSwitchButton instance = Instantiate(switchButtonPrefab);
			instance.name = switchButtonPrefab.name;
			instance.gameObject.SetActive(true);
			// Passing false for worldPositionStays lets the layout under content place the button
			// instead of keeping its world position.
			instance.transform.SetParent(content, false);
			instance.Init(caption, objects, isOn);
		}
	}
}
