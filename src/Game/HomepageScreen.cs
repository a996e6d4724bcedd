/*
 * Home screen whose Init hides the content manager, reports a page view on WebGL, refreshes a
 * responsive grid and hides the hideOnDesktop objects on desktop or WebGL before calling
 * OnInitialized. Menu selections by index either load another scene or open a local HTML page in
 * the content manager. CloseContentManager hides the content manager and then releases it.
 */
using UnityEngine;
using UnityTools.Screens;
using UnityTools.UI;

namespace Game
{
    public class HomepageScreen : UnityTools.Screens.Screen
    {
        public TopPanel topPanel;
        public GameObject[] hideOnDesktop;
        public ContentManager contentManager;

        public override void Init(ScreenManager screenManager, OpenScreenParams openScreenParams, float screenWidth, float screenHeight)
        {
            base.Init(screenManager, openScreenParams, screenWidth, screenHeight);

            // Skryju ContentManager ve strance
            if (contentManager != null)
            {
                contentManager.Hide();
            }

            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                App.StatsPage("homepage");
            }

            // Pokud nektere UI prvky nejsou zobrazeny spravne, zajistim update jejich layout
            ResponsiveGridContent grid = this.gameObject.GetComponentInChildren<ResponsiveGridContent>();
            if(grid != null)
            {
                grid.UpdateLayout();
            }

            // Skryti niektorych prvkov na desktope
            if(App.Desktop || Application.platform == RuntimePlatform.WebGLPlayer)
            {
                // Objects are only ever deactivated here, so on other platforms they keep whatever
                // state they had, and every entry must be assigned.
                for(int i = 0; i < hideOnDesktop.Length; i++)
                {
                    hideOnDesktop[i].SetActive(false);
                }
            }

            // Runs last, after all visibility and layout changes above are done.
            OnInitialized();
        }
            
        /// <summary>
        /// Indices 0 and 3 load scenes, 1 opens the About page, and 2 picks the desktop or default
        /// Help page by App.Desktop; any other index does nothing.
        /// </summary>
        public void MenuItemSelected(int index)
        {
            if(index == 0)
            {
                App.Instance.LoadScene("MainMenu", true);
            }
            else if(index == 1)
            {
                contentManager.InitWithUrl("pages/About/index.html");
            }
            else if(index == 2)
            {
                if(App.Desktop)
                {
                    contentManager.InitWithUrl("pages/Help/index_desktop.html");
                }
                else
                {
                    contentManager.InitWithUrl("pages/Help/index.html");
                }
            }
            else if(index == 3)
            {
                App.Instance.LoadScene("Domacnost", true);
            }
        }

        /// <summary>
        /// The content manager is hidden first and then released.
        /// </summary>
        public void CloseContentManager()
        {
            contentManager.Hide();
            contentManager.Release();
        }
    }
}
