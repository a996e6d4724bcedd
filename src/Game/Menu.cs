/*
 * Builds and drives a side menu of buttons from the content mappings returned for a content id,
 * and shows the chosen content in a shared ContentManager. SetContentId releases the previous
 * state and creates one MenuButton per mapping. Button clicks come back through MenuButtonClicked,
 * which marks the selection and either opens the menu or swaps the displayed content. Opening and
 * closing are timed with Invoke, so CancelInvoke runs before each state change to drop stale
 * callbacks. MenuButton reports clicks to this menu and animates its own label, and Popup shows
 * messages with one button and an optional close callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using UnityTools.UI;
using UnityTools.Core;
using UnityTools.Utils;
using UnityTools.Easing;

namespace Game
{
	public class Menu : MonoBehaviour
	{
		public const float ButtonsSpacing        = 2.0f;
		public const float OpenAnimationButtonDelay  = 0.1f;
		public const float CloseAnimationButtonDelay = 0.1f;

		public MenuButton            menuButtonPrefab;
		public RectTransform         buttonsContainerRt;
		public MenuAnimatedContent   menuAnimatedContent;
		public ContentManager        contentManager;
		public RectTransform         fullscreenContainer;
		public Sprite                maximizeSprite;
		public Sprite                minimizeSprite;
		public Image                 fullscreenIcon;
		public GameObject            backButton;

		/// <summary>
		/// Back button visibility before opening, restored on Close.
		/// </summary>
		private bool                     backButtonVisible;
		private List<MenuButton>         menuButtons;
		private List<ContentMapping>     contentMappings;
		private RectTransform            rectTransform;
		private bool                     opened;
		private bool                     fullscreen;
		/// <summary>
		/// Index of the selected button and mapping, -1 when nothing is selected.
		/// </summary>
		private int                      selectedIndex = -1;
		private string                   currentContentId = string.Empty;
		private FilterButton             filterButton;

		public static bool MenuOpened = false;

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

		/// <summary>
		/// The prefab is deactivated so that it does not appear as a button itself, and Release
		/// puts the menu into its empty, hidden state.
		/// </summary>
		public void Init()
		{
			menuButtonPrefab.gameObject.SetActive(false);
			Release();
		}

		public void SetContentId(string contentId)
		{
			// Re-applying the same non-empty id keeps the existing buttons and state. An empty id
			// always rebuilds.
			if (currentContentId != string.Empty && currentContentId == contentId)
			{
				return;
			}

			Release();
			currentContentId = contentId;

			// Release deactivates this object, so it is activated again here.
			gameObject.SetActive(true);
			contentMappings = App.Instance.AppData.GetContentMappingsForId(contentId);

			if(contentMappings.Count > 0 )
			{
				InternetChecker.StaticCheck();
			}


			CreateMenuButtonsFromContentMappings();
		}

		public void Release()
		{
			// Drops any pending DisplayContent or CloseButtonLabelsDelayed call before the buttons
			// they use are destroyed.
			CancelInvoke();

			if (menuButtons != null)
			{
				for (int i = 0; i < menuButtons.Count; i++)
				{
					menuButtons[i].Release();
					Destroy(menuButtons[i].gameObject);
				}
				menuButtons = null;
			}

			currentContentId = string.Empty;
			menuButtons = new List<MenuButton>();
			menuAnimatedContent.Hide();

			opened = false;
			selectedIndex = -1;
			gameObject.SetActive(false);

			contentManager.Release();
			contentManager.Hide();

			MenuOpened = false;

			this.contentMappings = null;
		}

		/// <summary>
		/// Routed from MenuButton click handlers with that button's ButtonType.
		/// </summary>
		public void MenuButtonClicked(string buttonType)

		{
			MainScreen.HideInfoText();

			if (buttonType == "Video")
			{
				// Mobile checks the platform's reachability flag, and desktop checks the flag kept
				// by InternetChecker. Without a connection, a Video request shows a popup and
				// selects nothing.
				if ((App.Mobile && Application.internetReachability == NetworkReachability.NotReachable) ||
					(App.Desktop && !InternetChecker.internetAvailable))
				{ 
					if (App.Mobile)
					{
						Close();
					}

					if(App.Desktop)
					{
						InternetChecker.StaticCheck();
					}

					var screen = App.Instance.ScreenManager.CurrectScreen as MainScreen;
					screen.popup.Open(Locale.GetString("Popup.NetworkUnreachable"));

					return;
				}

				InternetChecker.StaticCheck();
			}

			int buttonIndex = FindButtonIndex(buttonType);

			if (buttonIndex == -1)
			{
				return;
			}

			selectedIndex = buttonIndex;

			for (int i = 0; i < menuButtons.Count; i++)
			{
				menuButtons[i].Selected = (i == buttonIndex);
			}

			// The first click opens the menu and shows content after the open delay. Later clicks
			// replace the content immediately.
			if (!opened)
			{
				OpenAtIndex(buttonIndex);
			}
			else
			{
				DisplayContent();
			}
		}

		public bool Back()
		{
			if (opened)
			{
				Close();
				return true;
			}

			return false;
		}

		public void OpenAtIndex(int index)
		{
			if (!opened)
			{
				// OpenAtIndex remembers the back button's visibility so that Close can restore it.
				backButtonVisible = backButton.activeSelf;
				backButton.SetActive(true);

				FilterPanel filterPanel = FindObjectOfType<FilterPanel>();

				if (filterPanel != null)
				{
					filterPanel.Close();
				}

				// The filter button is kept only if this call hid it, so Close reactivates only a
				// button it deactivated.
				filterButton = FindObjectOfType<FilterButton>();

				if (filterButton != null && filterButton.isActiveAndEnabled)
				{
					filterButton.gameObject.SetActive(false);
				}
				else
				{
					filterButton = null;
				}

				App.Instance.Canvas3D.CaptureMainCamera();
				Menu.MenuOpened = true;
				MainScreen.HideTitle();

				// Cancels a pending CloseButtonLabelsDelayed from a recent Close so it cannot
				// collapse the labels that are about to open.
				CancelInvoke();
				opened = true;
				OpenContent(index);
				OpenButtonLabelsFromIndex(index);
				// DisplayContent reads selectedIndex, not index, and runs after 1.1 seconds.
				Invoke("DisplayContent", 1.1f);
			}
		}

		public void Close()
		{
			if (opened)
			{
				CancelInvoke();
				backButton.SetActive(backButtonVisible);

				if (filterButton != null)
				{
					filterButton.gameObject.SetActive(true);
					filterButton = null;
				}

				contentManager.Release();
				contentManager.Hide();

				MainScreen.ShowTitle();
                Menu.MenuOpened = false;
                opened = false;
				// The content panel collapses toward the selected row, or toward row 0 when
				// nothing was selected.
				if (selectedIndex != -1)
				{
					CloseContent(selectedIndex);
				}
				else
				{
					CloseContent(0);
				}

				// Labels retract only after the content close animation's duration.
				Invoke("CloseButtonLabelsDelayed", MenuAnimatedContent.CloseTime);
				App.Instance.Canvas3D.ReactivateMainCamera();
			}
		}

		public bool Opened
		{
			get
			{
				return opened;
			}
		}

		public void SwitchFullscreenButtonHandler()
		{
			Fullscreen = !fullscreen;
		}

		public bool Fullscreen
		{
			get
			{
				return fullscreen;
			}

			set
			{
				if (fullscreen != value)
				{
					fullscreen = value;

					if (fullscreen)
					{
						fullscreenIcon.sprite = minimizeSprite;
						contentManager.RectTransform.SetParent(fullscreenContainer, false);

						contentManager.RectTransform.offsetMin = new Vector2(0, 0);
						contentManager.RectTransform.offsetMax = new Vector2(0, 0);
						contentManager.ForceResizeContent();
					}
					else
					{
						fullscreenIcon.sprite = maximizeSprite;
						contentManager.RectTransform.SetParent(this.RectTransform, false);

						// In windowed mode the content is inset on the left by 273, the same width
						// given to the buttons container, so it sits beside the button column.
						contentManager.RectTransform.offsetMin = new Vector2(273, 0);
						contentManager.RectTransform.offsetMax = new Vector2(0, 0);
						contentManager.ForceResizeContent();
					}
				}
			}
		}

		private void CreateMenuButton(ContentMapping contentMapping)
		{
			MenuButton menuButton = GameObject.Instantiate<MenuButton>(menuButtonPrefab);
			menuButton.name = menuButtonPrefab.name;
			menuButton.gameObject.SetActive(true);
			menuButton.transform.SetParent(buttonsContainerRt, false);
			menuButton.Init(contentMapping, this);

			// Position
			Vector2 buttonPosition = new Vector2(0, 0);
			// Rows are spaced 50 apart, which is IconSize 48 plus ButtonsSpacing 2, the same pitch
			// used for the container height. For example, the third button gets y = -100.
			buttonPosition.y = -menuButtons.Count * 50;
			menuButton.RectTransform.anchoredPosition = buttonPosition;

			menuButtons.Add(menuButton);
		}

		private int FindButtonIndex(string buttonType)
		{
			if (menuButtons == null)
			{
				return -1;
			}

			for (int i = 0; i < menuButtons.Count; i++)
			{
				if (menuButtons[i].ButtonType == buttonType)
				{
					return i;
				}
			}

			return -1;
		}

		private void OpenButtonLabelsFromIndex(int index)
		{
			for (int i = 0; i < menuButtons.Count; i++)
			{
				// Labels animate outward from the clicked row. With index 2 and four buttons, the
				// delays are 0.2, 0.1, 0, 0.1 seconds.
				float delay = Mathf.Abs(index - i) * Menu.OpenAnimationButtonDelay;
				menuButtons[i].OpenLabel(true, delay);
			}
		}

		private void CloseButtonLabelsFromIndex(int index)
		{
			for (int i = 0; i < menuButtons.Count; i++)
			{
				float delay = Mathf.Abs(index - i) * Menu.CloseAnimationButtonDelay;
				menuButtons[i].CloseLabel(true, delay);
			}
		}

		private void CloseButtonLabelsDelayed()
		{
			if (selectedIndex != -1)
			{
				CloseButtonLabelsFromIndex(selectedIndex);
			}
			else
			{
				CloseButtonLabelsFromIndex(0);
			}
		}

		private void OpenContent(int buttonIndex)
		{
			Vector2 position = new Vector2(0, 0);
			// The content panel opens at the right edge of the button column, level with the
			// clicked row.
			position.x = 273f;
			position.y = -buttonIndex * 50;
			menuAnimatedContent.Open(position, 0.3f);
		}

		private void CloseContent(int buttonIndex)
		{
			Vector2 position = new Vector2(0, 0);
			position.x = 273f;
			position.y = -buttonIndex * 50;
			menuAnimatedContent.Close(position);
		}

		private void DisplayContent()
		{
			contentManager.Show();
			ContentMapping mapping = contentMappings[selectedIndex];

			// Sources are tried in order: ContentClass, then ConfigFile, then Url. A mapping with
			// none of them leaves the content manager released.
			if (!string.IsNullOrEmpty(mapping.ContentClass))
			{
				contentManager.InitWithContentClass(mapping.ContentClass);
			}
			else if(!string.IsNullOrEmpty(mapping.ConfigFile))
			{
				contentManager.InitWithConfigFile(mapping.ConfigFile);
			}
			else if (!string.IsNullOrEmpty(mapping.Url))
			{
				contentManager.InitWithUrl(mapping.Url);
			}
			else			
			{
				contentManager.Release();
			}
		}

		private void CreateMenuButtonsFromContentMappings()
		{
			float width = 273f;
			// For three mappings: 48 * 3 + 2 * 2 = 148.
			float height = MenuButton.IconSize* contentMappings.Count + ButtonsSpacing * (contentMappings.Count - 1);
			buttonsContainerRt.sizeDelta = new Vector2(width, height);

			for (int i = 0; i < contentMappings.Count; i++)
			{
				CreateMenuButton(contentMappings[i]);
			}
		}
	}
}
