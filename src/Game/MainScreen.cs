/*
 * Exposes static calls that let other code change the header, back buttons, detail button, menus
 * and bottom info panel of the main screen. Each static call looks up
 * App.Instance.ScreenManager.CurrectScreen and returns without effect when App.Instance is null or
 * the current screen is not a MainScreen. App.Phone selects the layout: the phone layout uses
 * sectionTitlePhone, backButtonPhone and menuPhone, and the other layout uses sectionTitle,
 * backButton and menu. The instance methods handle button presses, and Init and Release set up and
 * release the menu of the active layout.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityTools.Screens;
using UnityTools.UI;

namespace Game
{
    public class MainScreen : UnityTools.Screens.Screen
    {
        public BottomInfoPanel bottomInfoPanel;
        public SectionTitle sectionTitle;
        public Text sectionTitlePhone;
        public Button detailButton;
        public Menu menu;
        public MenuPhone menuPhone;
        public GameObject navigationPanel;
        public GameObject logo;
        public GameObject backButtonPhone;
        public GameObject backButton;
        public Popup popup;
        /// <summary>
        /// Set only by SetDetailSceneName and read by DetailButtonHandler; an empty string pairs
        /// with a hidden detail button, so pressing it then loads nothing.
        /// </summary>
        private string detailSceneName;

        #region Static interface

        public static void SetTitle(string title)
        {
            if (App.Instance == null)
            {
                return;
            }
            // The cast gives null when a different screen is current, so calls made while another
            // screen is shown are ignored.
            MainScreen mainScreen = App.Instance.ScreenManager.CurrectScreen as MainScreen;
            if (mainScreen == null)
            {
                return;
            }
            // Phone shows the title in its own text, hides the logo and navigation panel and shows
            // the phone back button; the other branch reverses each of these. The title of the
            // unused layout is cleared so HideTitle and ShowTitle, which test the active layout's
            // text, see only the title that was set.
            if (App.Phone)
            {
                mainScreen.sectionTitle.Text = string.Empty;
                mainScreen.sectionTitlePhone.text = title;
                mainScreen.sectionTitlePhone.gameObject.SetActive(true);
                mainScreen.logo.SetActive(false);
                mainScreen.navigationPanel.SetActive(false);
                mainScreen.backButtonPhone.SetActive(true);
            }
            else
            {
                mainScreen.sectionTitle.Text = title;
                mainScreen.sectionTitlePhone.text = string.Empty;
                mainScreen.sectionTitlePhone.gameObject.SetActive(false);
                mainScreen.logo.SetActive(true);
                mainScreen.navigationPanel.SetActive(true);
                mainScreen.backButtonPhone.SetActive(false);
            }
        }

        public static void SetDetailSceneName(string sceneName)
        {
            if (App.Instance == null)
            {
                return;
            }
            MainScreen mainScreen = App.Instance.ScreenManager.CurrectScreen as MainScreen;
            if (mainScreen == null)
            {
                return;
            }
            // Null and empty both hide the button and store an empty name.
            if (string.IsNullOrEmpty(sceneName))
            {
                mainScreen.detailButton.gameObject.SetActive(false);
                mainScreen.detailSceneName = string.Empty;
            }
            else
            {
                mainScreen.detailButton.gameObject.SetActive(true);
                mainScreen.detailSceneName = sceneName;
            }
        }

        public static void SetContentId(string contentId)
        {
            Debug.Log("Content ID: " + contentId);
            if (App.Instance == null)
            {
                return;
            }
            MainScreen mainScreen = App.Instance.ScreenManager.CurrectScreen as MainScreen;
            if (mainScreen == null)
            {
                return;
            }

            // The id "MainMenu" hides the back button and any other id, including null or empty,
            // shows it; on phone the non-phone back button is always hidden.
            if(App.Phone)
            {
                mainScreen.backButton.SetActive(false);
                mainScreen.backButtonPhone.SetActive(contentId != "MainMenu");
            }
            else
            {
                mainScreen.backButton.SetActive(contentId != "MainMenu");
            }

            // Inicializace menu
            mainScreen.menuPhone.Init();
            mainScreen.menu.Init();

            // Poslani contentId k aktivnimu menu
            if (string.IsNullOrEmpty(contentId))
            {
                // Both menus are initialized just above whatever the layout is, unlike Init; an
                // empty id then releases the active layout's menu, and any other id is forwarded
                // to it.
                if (App.Phone)
                {
                    mainScreen.menuPhone.Release();
                }
                else
                {
                    mainScreen.menu.Release();
                }
            }
            else
            {
                if (App.Phone)
                {
                    mainScreen.menuPhone.SetContentId(contentId);
                }
                else
                {
                    mainScreen.menu.SetContentId(contentId);
                }
            }
        }

        public static void HideTitle()
        {
            if (App.Instance == null)
            {
                return;
            }
            MainScreen mainScreen = App.Instance.ScreenManager.CurrectScreen as MainScreen;
            if (mainScreen == null)
            {
                return;
            }

            // Visibility is toggled only when the active layout's title text is non-empty. The
            // text itself is kept, so a later ShowTitle can show the same title again.
            if (!string.IsNullOrEmpty(App.Phone ? mainScreen.sectionTitlePhone.text : mainScreen.sectionTitle.Text))
            {
                if (App.Phone)
                {
                    mainScreen.sectionTitlePhone.gameObject.SetActive(false);
                }
                else
                {
                    mainScreen.sectionTitle.gameObject.SetActive(false);
                }
            }
        }

        public static void ShowTitle()
        {
            if (App.Instance == null)
            {
                return;
            }
            MainScreen mainScreen = App.Instance.ScreenManager.CurrectScreen as MainScreen;
            if (mainScreen == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(App.Phone ? mainScreen.sectionTitlePhone.text : mainScreen.sectionTitle.Text))
            {
                if (App.Phone)
                {
                    mainScreen.sectionTitlePhone.gameObject.SetActive(true);
                }
                else
                {
                    mainScreen.sectionTitle.gameObject.SetActive(true);
                }
            }
        }

        public static void ShowInfoText(string infoText, bool displayCloseButton = false)
        {
            if (App.Instance == null)
            {
                return;
            }
            MainScreen mainScreen = App.Instance.ScreenManager.CurrectScreen as MainScreen;
            if (mainScreen == null)
            {
                return;
            }

            // Null or empty text hides the panel, making ShowInfoText("") behave like
            // HideInfoText.
            if (!string.IsNullOrEmpty(infoText))
            {
                mainScreen.bottomInfoPanel.Show(infoText, displayCloseButton);
            }
            else
            {
                mainScreen.bottomInfoPanel.Hide();
            }
        }

        public static void HideInfoText()
        {
            if (App.Instance == null)
            {
                return;
            }
            MainScreen mainScreen = App.Instance.ScreenManager.CurrectScreen as MainScreen;
            if (mainScreen == null)
            {
                return;
            }

            mainScreen.bottomInfoPanel.Hide();
        }
        #endregion

        /// <summary>
        /// The popup and info panel start hidden and the non-phone title starts empty. Only the
        /// active layout's menu is initialized here, matching the one Release releases.
        /// </summary>
        public override void Init(ScreenManager screenManager, OpenScreenParams openScreenParams, float screenWidth, float screenHeight)
        {
            base.Init(screenManager, openScreenParams, screenWidth, screenHeight);

            // Skryti popupu
            popup.gameObject.SetActive(false);

            // Skryti info panelu
            bottomInfoPanel.Hide();

            // Inicializace titulku
            sectionTitle.Text = string.Empty;

            // Inicializace menu
            if (App.Phone)
            {
                menuPhone.Init();
            }
            else
            {
                menu.Init();
            }

            OnInitialized();
        }

        /// <summary>
        /// Acts as a toggle. Opening the phone menu also closes the first FilterPanel found in the
        /// scene, if there is one.
        /// </summary>
        public void MenuPhoneButtonHandler(bool childs = false)
        {
            if (menuPhone.Opened)
            {
                menuPhone.Close();
            }
            else
            {
                menuPhone.Open();
                FilterPanel filterPanel = GameObject.FindObjectOfType<FilterPanel>();
                if (filterPanel != null)
                {
                    filterPanel.Close();
                }
            }
        }

        public void BackButtonHandler()
        {
            App.Instance.Back();
        }
        
        public void DetailButtonHandler()
        {
            // Nothing is loaded until SetDetailSceneName has stored a non-empty name.
            if (!string.IsNullOrEmpty(detailSceneName))
            {
                App.Instance.LoadScene(detailSceneName, true);
            }
        }

        /// <summary>
        /// Mirrors Init: only the menu of the active layout is released, after the base screen
        /// release.
        /// </summary>
        public override void Release()
        {
            base.Release();

            if(App.Phone)
            {
                menuPhone.Release();
            }
            else
            {
                menu.Release();
            }
        }
    }
}
