/*
 * Drives a phone-layout menu that shows one button per content mapping of the current content id
 * and opens the chosen content in a ContentManager. SetContentId loads the mappings and rebuilds
 * the buttons through Release and CreateMenuButtonsFromContentMappings. Open shows the menu, Close
 * and Back undo it, and a button click reaches DisplayContent through MenuButtonClicked. These
 * methods keep the opened flag, the static Menu.MenuOpened and the active state of this object and
 * of menuButton in step. Showing content captures the main camera; the close handler, Back and
 * Release reactivate it when they hide content.
 */
using UnityEngine;

using UnityTools.UI;

using System.Collections.Generic;

using UnityTools.Core;

namespace Game
{
	public class MenuPhone : MonoBehaviour
	{
		[SerializeField]
		private GameObject menuButton;

		[SerializeField]
		private ContentManager contentManager;

		/// <summary>
		/// Template that is instantiated once per mapping; Init deactivates it so that only the
		/// clones appear.
		/// </summary>
		[SerializeField]
		private MenuPhoneButton menuPhoneButton;

		[SerializeField]
		private ResponsiveGridContent responsiveGridContent;


		[SerializeField]
		private GameObject backButton;
		/// <summary>
		/// Active state the back button had before Open, restored by Close.
		/// </summary>
		private bool       backButtonVisible;

		/// <summary>
		/// Set only when Open hid an active filter button, so Close re-shows only that one.
		/// </summary>
		private FilterButton filterButton;

		private bool opened;

		private List<ContentMapping> contentMappings;
		private List<MenuPhoneButton> menuButtons;
		private string currentContentId = string.Empty;


		public bool Opened
		{
			get
			{
				return opened;
			}
		}

		public void Init()
		{
			menuPhoneButton.gameObject.SetActive(false);
			menuButton.gameObject.SetActive(false);
			gameObject.SetActive(false);
			opened = false;
		}

		public void SetContentId(string contentId)
		{
			// For the same non-empty id the buttons are already built, so only the menu button's
			// visibility is refreshed; an empty id always goes on to a full rebuild.
			if (currentContentId != string.Empty && currentContentId == contentId)
			{
				menuButton.gameObject.SetActive(contentMappings != null && contentMappings.Count > 0);
				return;
			}

			// Release clears the old buttons and content and closes the menu before the new
			// mappings load.
			Release();
			currentContentId = contentId;
			contentMappings = App.Instance.AppData.GetContentMappingsForId(contentId);
			menuButton.gameObject.SetActive(contentMappings != null && contentMappings.Count > 0);
			CreateMenuButtonsFromContentMappings();
		}

		public void ContentManagerCloseButtonHandler()
		{
			contentManager.Release();
			contentManager.Hide();

			App.Instance.Canvas3D.ReactivateMainCamera();
		}

		public void Release()
		{
			responsiveGridContent.RemoveAllChilds();
			if (menuButtons != null)
			{
				for (int i = 0; i < menuButtons.Count; i++)
				{
					// Detaching the button first means a click on it can no longer reach this
					// menu.
					menuButtons[i].Release();
					Destroy(menuButtons[i].gameObject);
				}
				menuButtons = null;
			}

			// Ends with an empty list rather than null so that CreateMenuButton can add to it.
			menuButtons = new List<MenuPhoneButton>();
			currentContentId = string.Empty;
			menuButton.gameObject.SetActive(false);

			opened = false;
			gameObject.SetActive(false);
			contentManager.Release();
			contentManager.Hide();

			App.Instance.Canvas3D.ReactivateMainCamera();

			Menu.MenuOpened = false;

			this.contentMappings = null;
		}

		/// <summary>
		/// Returns true when it handled the back action: an active content view is closed first,
		/// otherwise an opened menu is closed; false lets the caller handle it.
		/// </summary>
		public bool Back()
		{
			if (contentManager.gameObject.activeSelf)
			{
				contentManager.Release();
				contentManager.Hide();
				App.Instance.Canvas3D.ReactivateMainCamera();
				return true;
			}
			else
			{
				if (opened)
				{
					Close();
					return true;
				}
			}

			return false;
		}

		public void Open()
		{
			MainScreen.HideInfoText();
			backButtonVisible = backButton.active;
			backButton.SetActive(true);

			// Clearing the id before SetContentId skips its same-id shortcut and forces a rebuild.
			// That rebuild runs Release, which deactivates this object and clears opened, so the
			// activation below must come after it.
			string contentId = this.currentContentId;
			this.currentContentId = string.Empty;
			SetContentId(contentId);

			gameObject.SetActive(true);
			opened = true;
			menuButton.gameObject.SetActive(false);
			Menu.MenuOpened = true;


			// The filter button is hidden only if it is active; otherwise filterButton stays null
			// and Close leaves it alone.
			filterButton = FindObjectOfType<FilterButton>();

			if (filterButton != null && filterButton.isActiveAndEnabled)
			{
				filterButton.gameObject.SetActive(false);
			}
			else
			{
				filterButton = null;
			}
		}

		public void MenuButtonClicked(string button)
		{
			DisplayContent(button);
		}

		public void Close()
		{
			backButton.SetActive(backButtonVisible);
			contentManager.Release();
			contentManager.Hide();

			Menu.MenuOpened = false;
			menuButton.gameObject.SetActive(true);
			gameObject.SetActive(false);
			opened = false;

			if (filterButton != null)
			{
				filterButton.gameObject.SetActive(true);
				filterButton = null;
			}
		}

		private void CreateMenuButtonsFromContentMappings()
		{
			for (int i = 0; i < contentMappings.Count; i++)
			{
				// Mappings with this ButtonType get no button.
				if (contentMappings[i].ButtonType == "Pokus")
					continue;
				CreateMenuButton(contentMappings[i]);
			}

			responsiveGridContent.UpdateLayout();
		}

		private void CreateMenuButton(ContentMapping contentMapping)
		{
			MenuPhoneButton menuButton = GameObject.Instantiate<MenuPhoneButton>(menuPhoneButton);
			// Keeps the template's name in place of the suffixed name that Instantiate gives the
			// clone.
			menuButton.name = menuPhoneButton.name;
			menuButton.gameObject.SetActive(true);

			menuButton.Init(contentMapping, this);

			responsiveGridContent.AddChild(menuButton.GetComponent<ResponsiveChildView>());
			menuButtons.Add(menuButton);
		}

		private void DisplayContent(string button)
		{
			
			// Video with no network shows a popup and returns before the camera is captured or
			// anything is hidden.
			if (button == "Video" && Application.internetReachability == NetworkReachability.NotReachable)
			{
				var screen = App.Instance.ScreenManager.CurrectScreen as MainScreen;
				screen.popup.Open(Locale.GetString("Popup.NetworkUnreachable"));
				return;
			}

			App.Instance.Canvas3D.CaptureMainCamera();
			menuButton.gameObject.SetActive(false);
			contentManager.Show();
			ContentMapping mapping = null;

			// The first mapping with a matching ButtonType wins.
			for (int i = 0; i < contentMappings.Count; i++)
			{
				if (contentMappings[i].ButtonType == button)
				{
					mapping = contentMappings[i];
					break;
				}
			}

			if (mapping == null)
			{
				return;
			}

			// Source priority is ContentClass, then ConfigFile, then Url; a mapping with none of
			// these leaves the content manager released.
			if (!string.IsNullOrEmpty(mapping.ContentClass))
			{
				contentManager.InitWithContentClass(mapping.ContentClass);
			}
			else if (!string.IsNullOrEmpty(mapping.ConfigFile))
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
	}
}
