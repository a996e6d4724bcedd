/*
 * Drives the app's menus end to end and checks the results. Each test starts the app through
 * AppRun with command-line style options, sends scripted waits, clicks, key presses and JavaScript
 * calls, then asserts on scene objects, page URLs, the log and recorded external calls. Some tests
 * restart the app partway through with different platform options. Most tests end by requiring
 * Engine.Errors to be empty. The two static helpers read the live scene, so they are only useful
 * once the matching screen or page exists.
 */
using System.Collections.Generic;
using System.Net;
using Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZenFulcrum.EmbeddedBrowser;

namespace Game.Tests
{
	public class MenuTests
	{
		/// <summary>
		/// Because the value comes from an "as" cast, it is null whenever the current screen is not
		/// a MainScreen, and callers dereference it without checking.
		/// </summary>
		static MainScreen Screen
		{
			get { return App.Instance.ScreenManager.CurrectScreen as MainScreen; }
		}

		/// <summary>
		/// Takes the first DesktopHtmlContent in the scene and fails with a null reference if none
		/// is loaded, so call it only after the wait that loads a page.
		/// </summary>
		static Browser PageBrowser()
		{
			return Object.FindObjectOfType<DesktopHtmlContent>().browser;
		}

		/// <summary>
		/// Half a second after the Help click the menu is open but no page content exists yet; it
		/// only appears after the further 1.5 second wait.
		/// </summary>
		[Fact]
		public void SideMenuOpensContentFromTheMappingGoesFullscreenAndCloses()
		{
			AppRun.Start();
			AppRun.Do("wait 3");
			MenuButton[] buttons = Screen.menu.GetComponentsInChildren<MenuButton>();
			Assert.Equal(new[] { "About", "Help", "Pokus" }, System.Array.ConvertAll(buttons, b => b.ButtonType));
			Assert.Equal("Ovládání", buttons[1].labelText.text);
			Assert.Equal(new Color(0xbc / 255f, 0x47 / 255f, 0x49 / 255f, 1f), buttons[1].labelImage.color);

			AppRun.Do("click Help", "wait 0.5");
			Assert.True(Menu.MenuOpened && buttons[0].LabelOpened);
			Assert.Null(Object.FindObjectOfType<DesktopHtmlContent>());
			AppRun.Do("wait 1.5");
			Assert.Equal("localGame://pages/Help/controls_desktop.html", PageBrowser().Url);
			Assert.Contains("<title>Ovládání</title>", PageBrowser().PageSource);
			// The first evaluated script must mention openUrl, the page function that the third
			// test calls through the js command.
			Assert.Contains("openUrl", PageBrowser().EvaluatedScripts[0]);

			// The first click moves the content manager under FullscreenContainer and swaps the
			// icon sprite. The second click on the later line toggles it back before Escape closes
			// the menu.
			AppRun.Do("click FullscreenButton");
			Assert.Equal("FullscreenContainer", Screen.menu.contentManager.transform.parent.name);
			Assert.Equal("Minimize", Screen.menu.fullscreenIcon.sprite.name);
			AppRun.Do("click FullscreenButton", "key Escape", "wait 1");
			// Both the static Menu.MenuOpened flag and this menu instance's Opened must be
			// cleared.
			Assert.False(Menu.MenuOpened || Screen.menu.Opened);
			Assert.False(Screen.menu.contentManager.gameObject.activeSelf);
			Assert.Equal("MainMenu", App.Instance.CurrentSceneName);
			Assert.Empty(Engine.Errors);
		}

		/// <summary>
		/// The Android platform with a portrait screen and dpi switches to the phone menu, whose
		/// grid lacks the Pokus entry that the desktop menu shows.
		/// </summary>
		[Fact]
		public void PhoneMenuShowsAGridWithoutPokusAndOpensContent()
		{
			AppRun.Start("--platform", "Android", "--screen", "1080x1920", "--dpi", "440");
			AppRun.Do("wait 3", "click MenuPhoneButton");
			Assert.True(Screen.menuPhone.Opened);
			MenuPhoneButton[] buttons = Screen.menuPhone.GetComponentsInChildren<MenuPhoneButton>();
			Assert.Equal(new[] { "About", "Help" }, System.Array.ConvertAll(buttons, b => b.ButtonType));
			AppRun.Do("click O aplikaci", "wait 1");
			// On the phone, pages load in UniWebView from the android_asset path with a phone=1
			// query instead of the desktop localGame scheme.
			Assert.Equal("file:///android_asset/Content/pages/About/about_mobile.html?phone=1", Object.FindObjectOfType<UniWebView>().Url);
			AppRun.Do("click PhoneContentManager/CloseButton");
			Assert.Null(Object.FindObjectOfType<HtmlContent>());
			AppRun.Do("key Escape");
			Assert.False(Screen.menuPhone.Opened);
			Assert.True(GameObject.Find("MenuPhoneButton") != null);
			// After entering a scene, the phone menu offers scene-specific entries, and this one
			// loads ElektrarnaContent.
			AppRun.Do("click Elektrárna", "wait 2", "click MenuPhoneButton", "click O elektrárně", "wait 1");
			Assert.Equal("ElektrarnaContent", Object.FindObjectOfType<ContentBase>().name);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void ContentByConfigFileAndByUrlOnEachPlatformWithThePageFunctions()
		{
			AppRun.Start();
			AppRun.Do("wait 3", "click Elektrárna", "wait 2", "click Info", "wait 2");
			// The width and height match the last two initWebView arguments checked in the WebGL
			// part below.
			Assert.Equal(new Vector2(1647f, 1080f), Object.FindObjectOfType<ContentBase>().RectTransform.sizeDelta);
			Assert.Contains("ElektrarnaContent\n    Title \"O elektrárně\"", AppRun.Do("print Menu/ContentManager"));
			AppRun.Do("key Escape", "wait 1", "key Escape", "wait 2", "click Pokus", "wait 2");
			Assert.Contains("PokusContent\n    Title \"Pokus\"", AppRun.Do("print Menu/ContentManager"));
			AppRun.Do("click About", "wait 2");
			Assert.Equal("localGame://pages/About/about_desktop.html", PageBrowser().Url);
			AppRun.Do("js openUrl https://example.org/page");
			Assert.Equal("https://example.org/page", Application.LastOpenedUrl);
			// Unlike openUrl, dataPrivacyClicked takes no URL and opens the fixed localhost
			// data-privacy address.
			AppRun.Do("js dataPrivacyClicked", "wait 0.1");
			Assert.Equal("http://localhost/data-privacy", Application.LastOpenedUrl);

			// Under WebGLPlayer, content is shown through external calls, so it is checked via
			// AppRun.Log and Application.LastExternalCall rather than a Browser.
			AppRun.Start("--platform", "WebGLPlayer");
			AppRun.Do("wait 3", "click About", "wait 2");
			Assert.Contains("initWebView(\"pages/About/about_web.html?redirect=0\", 273, -0, 1647, 1080)", AppRun.Log);
			AppRun.Do("click BackButton");
			Assert.Equal("releaseWebView()", Application.LastExternalCall);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void HomepageMenuItemsOpenPagesAndScenes()
		{
			AppRun.Start();
			AppRun.Do("wait 3", "click Logo", "wait 1");
			HomepageScreen home = Object.FindObjectOfType<HomepageScreen>();
			Assert.False(home.hideOnDesktop[0].activeSelf);
			// The four tiles form a two-by-two grid, and the expected order is the order
			// GetComponentsInChildren returns them.
			Assert.Equal(new[] { new Vector2(240f, 0f), new Vector2(960f, 0f), new Vector2(240f, -540f), new Vector2(960f, -540f) },
				System.Array.ConvertAll(home.GetComponentsInChildren<UnityTools.UI.ResponsiveChildView>(), v => v.Position));
			AppRun.Do("click OAplikaci", "wait 0.1");
			Assert.Equal("localGame://pages/About/index.html", PageBrowser().Url);
			AppRun.Do("click Napoveda", "wait 0.1");
			Assert.Equal("localGame://pages/Help/index_desktop.html", PageBrowser().Url);
			AppRun.Do("click HomepageScreen/ContentManager/CloseButton", "wait 0.1");
			Assert.False(home.contentManager.gameObject.activeSelf);
			AppRun.Do("click Domacnost", "wait 2");
			Assert.Equal("Domacnost", App.Instance.CurrentSceneName);
			Assert.IsType<MainScreen>(App.Instance.ScreenManager.CurrectScreen);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void FilterPanelSlidesAndItsSwitchesHideLayersAndCaptions()
		{
			AppRun.Start();
			AppRun.Do("wait 3");
			Assert.Null(GameObject.Find("Stožár"));
			AppRun.Do("click FilterButton", "wait 0.5");
			FilterPanel panel = FilterPanel.Current;
			// An anchored x of 0 after the half-second wait means the panel has fully slid in.
			Assert.Equal(0f, ((RectTransform)panel.transform).anchoredPosition.x);
			// VEDENÍ makes Stožár appear, while ENERGETIKA hides Trafostanice and its caption.
			AppRun.Do("click VEDENÍ", "click ENERGETIKA");
			Assert.NotNull(GameObject.Find("Stožár"));
			Assert.Null(GameObject.Find("Trafostanice"));
			Assert.True(FilterPanel.IsCaptionHidden("Energetika"));
			AppRun.Do("click FilterButton", "wait 0.5");
			Assert.False(panel.gameObject.activeSelf);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void WithoutNetworkVideoOpensThePopupWhoseCallbackRunsOnce()
		{
			AppRun.Start();
			AppRun.Do("wait 3");
			// Started without a reachable ping URL, the app logs that no network is available.
			Assert.Contains("No Internet.", AppRun.Log);
			AppRun.Do("click Elektrárna", "wait 2", "click Video", "wait 1");
			Assert.Equal("pro přehrání videa je potřeba připojení k internetu.", Screen.GetComponentInChildren<Game.Popup>().GetComponentInChildren<Text>().text);
			Assert.False(Screen.menu.Opened);
			// The counter rises only when the OK popup is confirmed. The popup opened by the
			// second Video click and closed with ZAVŘÍT leaves it at 1.
			int closed = 0;
			Screen.popup.Open("Zpráva", "OK", () => closed++);
			AppRun.Do("click OK", "click Video", "click ZAVŘÍT");
			Assert.Equal(1, closed);
			// A callback that opens another popup must leave that popup showing. Its OK raises the
			// count to 2 and hides the popup.
			Screen.popup.Open("Zpráva", "OK", () => Screen.popup.Open("Další", "OK", () => closed++));
			AppRun.Do("click OK", "click OK");
			Assert.Equal(2, closed);
			Assert.False(Screen.popup.gameObject.activeSelf);

			AppRun.Start("--platform", "Android", "--screen", "1080x1920", "--dpi", "440", "--offline");
			AppRun.Do("wait 3", "click Elektrárna", "wait 2", "click MenuPhoneButton", "click Video", "wait 1");
			Assert.True(Screen.popup.gameObject.activeSelf);
			// The local server answers ping.txt with an empty handler, which the app treats as
			// online, so Video loads the video page instead of the popup. The server is disposed
			// when the using block exits.
			using (DownloadTests.Server server = new DownloadTests.Server(new Dictionary<string, System.Action<HttpListenerContext>> { { "/ping.txt", c => { } } }))
			{
				AppRun.Start("--ping-url", server.Url + "ping.txt");
				AppRun.Do("wait 3", "click Elektrárna", "wait 2", "click Video", "wait 2");
				Assert.Equal("localGame://pages/Video/video.html", PageBrowser().Url);
			}
		}
	}
}
