/*
 * Drives the whole app the way a user does, through AppRun: each test starts a run with
 * command-line options, moves simulated time on with "wait" commands, then checks the App
 * singleton, the current screen, scene objects and the printed log. Each AppRun.Start makes a
 * fresh output buffer and data folder, so a test can restart under another platform or screen size
 * and its later log checks see only that run. Most tests end by requiring Engine.Errors to be
 * empty.
 */
using Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class AppShellTests
	{
		/// <summary>
		/// Gives null when no GameObject of that name is found, instead of throwing on the
		/// GetComponent call.
		/// </summary>
		static T Find<T>(string name) where T : Component
		{
			GameObject go = GameObject.Find(name);
			return go != null ? go.GetComponent<T>() : null;
		}

		/// <summary>
		/// Null whenever the current screen is not a MainScreen, because of the as-cast; the
		/// game-screen test checks the type with IsType for that reason.
		/// </summary>
		static MainScreen Screen
		{
			get { return App.Instance.ScreenManager.CurrectScreen as MainScreen; }
		}

		[Fact]
		public void StartsFromBootIntoTheCityOnEachPlatform()
		{
			// With no options the run is a 96 DPI desktop, so the log's scale is 1.
			AppRun.Start();
			AppRun.Do("wait 3");
			string log = AppRun.Log;
			Assert.Contains("DPI: 96; Platform: desktop; Default Platform DPI: 96; Scale: 1", log);
			Assert.Contains("Analytics.CustomEvent: App Start {platform=WindowsPlayer}", log);
			Assert.Contains("Browser: load localGame://boot.html", log);
			Assert.NotNull(App.Instance.GetComponent<InternetChecker>());
			Assert.NotNull(Screen);
			Assert.Equal("MainMenu", App.Instance.CurrentSceneName);
			Assert.False(App.Instance.Preloader.gameObject.activeSelf);
			Assert.Equal(9, App.Instance.EventSystem.pixelDragThreshold);

			// An Android run on a tall 1080x1920 screen at 440 DPI counts as a phone: it uses the
			// phone title and creates no InternetChecker.
			AppRun.Start("--platform", "Android", "--screen", "1080x1920", "--dpi", "440");
			AppRun.Do("wait 3");
			log = AppRun.Log;
			Assert.Contains("Platform: mobile; Default Platform DPI: 132; Scale: 2.6666667", log);
			Assert.True(App.Phone);
			Assert.Null(App.Instance.GetComponent<InternetChecker>());
			Assert.True(Screen.sectionTitlePhone.gameObject.activeSelf);

			// A WebGL run is expected to tell the hosting page that it started, through
			// Application.ExternalCall.
			AppRun.Start("--platform", "WebGLPlayer");
			AppRun.Do("wait 3");
			log = AppRun.Log;
			Assert.Contains("Application.ExternalCall: appStartedCallback()", log);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void BackWalksMenusCameraAndSceneHistoryThenQuits()
		{
			AppRun.Start();
			AppRun.Do("wait 3");
			// The detail scene name decides which scene the DetailButton loads. The breadcrumb
			// then shows "Město" for the city, and only one crumb is shown.
			MainScreen.SetDetailSceneName("Domacnost");
			AppRun.Do("click DetailButton", "wait 3");
			Assert.Equal("Domacnost", App.Instance.CurrentSceneName);
			NavigationPanel navigation = Screen.navigationPanel.GetComponent<NavigationPanel>();
			Assert.Equal("Město", navigation.buttons[0].Text);
			Assert.False(navigation.buttons[1].gameObject.activeSelf);

			// Clicking the first crumb goes back to MainMenu and empties the scene history. Escape
			// from a detail scene does the same, and Escape on MainMenu with no history prints
			// Quit and asks the application to quit.
			AppRun.Do("click NavigationButton0", "wait 2");
			Assert.Equal("MainMenu", App.Instance.CurrentSceneName);
			Assert.Empty(App.Instance.ScenesHistory);

			App.Instance.LoadScene("Domacnost");
			AppRun.Do("wait 2", "key Escape", "wait 2");
			Assert.Equal("MainMenu", App.Instance.CurrentSceneName);
			Assert.Contains("Quit", AppRun.Do("key Escape"));
			Assert.True(Application.QuitRequested);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void MainScreenChromeFollowsTheSceneOnDesktopAndPhone()
		{
			AppRun.Start();
			AppRun.Do("wait 3");
			// On desktop the title goes to sectionTitle, the logo and navigation panel stay
			// visible, and the info text is shown in the bottom panel until its close button is
			// clicked.
			MainScreen.SetTitle("Elektrárna");
			MainScreen.ShowInfoText("Informace", true);
			Assert.Equal("Elektrárna", Screen.sectionTitle.Text);
			Assert.True(Screen.logo.activeSelf && Screen.navigationPanel.activeSelf);
			Assert.Contains("InfoText \"Informace\"", AppRun.Do("print BottomInfoPanel"));
			MainScreen.HideTitle();
			Assert.False(Screen.sectionTitle.gameObject.activeSelf);
			MainScreen.ShowTitle();
			Assert.True(Screen.sectionTitle.gameObject.activeSelf);
			AppRun.Do("click BottomInfoPanel/CloseButton");
			Assert.False(Screen.bottomInfoPanel.gameObject.activeSelf);
			MainScreen.SetContentId("Elektrarna");
			Assert.True(Screen.backButton.activeSelf);
			// An empty detail scene name hides the detail button. A name brings it back but loads
			// nothing by itself: the scene stays MainMenu until the button is clicked.
			MainScreen.SetDetailSceneName("");
			Assert.False(Screen.detailButton.gameObject.activeSelf);
			MainScreen.SetDetailSceneName("Domacnost");
			AppRun.Do("wait 1");
			Assert.Equal("MainMenu", App.Instance.CurrentSceneName);
			AppRun.Do("click DetailButton", "wait 2");
			Assert.Equal("Domacnost", App.Instance.CurrentSceneName);

			// On a phone the title goes to sectionTitlePhone and the phone back button instead,
			// and the logo and navigation panel are hidden.
			AppRun.Start("--platform", "Android", "--screen", "1080x1920", "--dpi", "440");
			AppRun.Do("wait 3");
			MainScreen.SetTitle("Elektrárna");
			Assert.Equal("Elektrárna", Screen.sectionTitlePhone.text);
			Assert.False(Screen.logo.activeSelf || Screen.navigationPanel.activeSelf);
			Assert.True(Screen.backButtonPhone.activeSelf);
		}

		[Fact]
		public void Canvas3DHidesTheCityBehindMenuContentAndBringsItBack()
		{
			AppRun.Start();
			AppRun.Do("wait 3");
			// The camera and the label manager are looked up before the capture, so the references
			// still point at them once they are deactivated.
			Camera camera = Camera.main;
			LocationPointsManager labels = Object.FindObjectOfType<LocationPointsManager>();
			App.Instance.Canvas3D.CaptureMainCamera();
			Assert.True(App.Instance.Canvas3D.back.activeSelf);
			Assert.False(camera.gameObject.activeSelf || labels.gameObject.activeSelf);
			App.Instance.Canvas3D.ReactivateMainCamera();
			Assert.False(App.Instance.Canvas3D.back.activeSelf);
			Assert.True(camera.gameObject.activeSelf && labels.gameObject.activeSelf);
		}

		[Fact]
		public void PreloaderFadesInAndOut()
		{
			AppRun.Start();
			AppRun.Do("wait 3");
			Preloader preloader = App.Instance.Preloader;
			// Show(0.3) fades in over 0.3 s. After 0.1 s the alpha is partway; by 0.4 s it is 1.
			// Hide(0.3) then leaves the preloader inactive within 0.5 s.
			preloader.Show(0.3f);
			AppRun.Do("wait 0.1");
			Assert.InRange(preloader.CanvasGroup.alpha, 0.1f, 0.9f);
			AppRun.Do("wait 0.3");
			Assert.Equal(1f, preloader.CanvasGroup.alpha);
			preloader.Hide(0.3f);
			AppRun.Do("wait 0.5");
			Assert.False(preloader.gameObject.activeSelf);
		}

		[Fact]
		public void QualityAndDebugTools()
		{
			AppRun.Start();
			AppRun.Do("wait 3");
			// The quality button switches antialiasing from 4 to 0. Clicking the AASwitch
			// afterwards makes its label read "2x".
			AppRun.Do("click QualitySwitchButton");
			Assert.Equal(4, QualitySettings.antiAliasing);
			AppRun.Do("click QualitySwitchButton");
			Assert.Equal(0, QualitySettings.antiAliasing);
			AppRun.Do("click AASwitch");
			Assert.Equal("2x", Find<AASwitch>("AASwitch").text.text);
			Assert.Null(GameObject.Find("DebugPanel"));
			// Six clicks on the DebugButton open the DebugPanel. Each debug action closes it
			// again, so the loop below reopens it before every action.
			string[] clicks = { "click DebugButton", "click DebugButton", "click DebugButton", "click DebugButton", "click DebugButton", "click DebugButton" };
			AppRun.Do(clicks);
			Assert.NotNull(GameObject.Find("DebugPanel"));
			Assert.NotEmpty(Object.FindObjectsOfType<Light>());
			Assert.NotNull(GameObject.Find("Terrain"));
			Assert.Contains("Building [materials Concrete; cast shadows On; receive shadows on]", AppRun.Do("print City"));
			// Action 2 removes every Light. Actions 3 to 5 together turn the building to the
			// Default material with shadows off and remove the Terrain.
			AppRun.Do("click DebugAction2");
			Assert.Null(GameObject.Find("DebugPanel"));
			Assert.Empty(Object.FindObjectsOfType<Light>());
			for (int i = 3; i <= 5; i++)
			{
				AppRun.Do(clicks);
				AppRun.Do("click DebugAction" + i);
			}
			Assert.Contains("Building [materials Default; cast shadows Off; receive shadows off]", AppRun.Do("print City"));
			Assert.Null(GameObject.Find("Terrain"));
		}

		[Fact]
		public void DeviceHelpersFollowThePlatform()
		{
			AppRun.Start();
			AppRun.Do("wait 3");
			Assert.Equal("ControlsDesktop", Find<Image>("ControlImage").sprite.name);
			Assert.NotNull(GameObject.Find("TabletOnly"));
			// After 0.5 s the logo's first two squares are expected to have different scales.
			Transform logoSquares = Screen.logo.transform;
			AppRun.Do("wait 0.5");
			Assert.NotEqual(logoSquares.GetChild(0).localScale, logoSquares.GetChild(1).localScale);
			// The pointer first moves away to 10,10, so the next move onto the CursorButton enters
			// it and sets the hand cursor.
			AppRun.Do("mouse move 10 10");
			Vector3 cursorButton = GameObject.Find("CursorButton").transform.position;
			AppRun.Do("mouse move " + cursorButton.x + " " + cursorButton.y);
			Assert.Equal("HandCursor", Cursor.CurrentTexture.name);

			AppRun.Start("--platform", "Android", "--screen", "1080x1920", "--dpi", "440");
			AppRun.Do("wait 1");
			Assert.True(App.Mobile && App.Phone);
			Assert.Null(GameObject.Find("Tools"));
			// A 1600x2560 screen at 320 DPI is mobile but not a phone. Both Android runs are
			// expected to lack the named desktop-only objects.
			AppRun.Start("--platform", "Android", "--screen", "1600x2560", "--dpi", "320");
			AppRun.Do("wait 1");
			Assert.True(App.Mobile && !App.Phone);
			Assert.Null(GameObject.Find("TabletOnly"));
		}

		[Fact]
		public void GameScreenHostsTheGameNamedLikeTheSceneAndBacksOut()
		{
			AppRun.Start();
			AppRun.Do("wait 3");
			// Loading GameGenerator shows a GameScreen. It hosts a GameView named like the scene,
			// parented under GameContainer, and its back button returns to MainMenu and the
			// MainScreen.
			App.Instance.LoadScene("GameGenerator");
			AppRun.Do("wait 3");
			Assert.IsType<GameScreen>(App.Instance.ScreenManager.CurrectScreen);
			GameView game = Object.FindObjectOfType<GameView>();
			Assert.Equal("GameGenerator", game.name);
			Assert.Equal("GameContainer", game.transform.parent.name);
			AppRun.Do("click GameScreen/BackButton", "wait 2");
			Assert.Equal("MainMenu", App.Instance.CurrentSceneName);
			Assert.IsType<MainScreen>(App.Instance.ScreenManager.CurrectScreen);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void AnalyticsStatsPageAndDataPrivacy()
		{
			AppRun.Start("--platform", "WebGLPlayer");
			AppRun.Do("wait 3");
			Assert.Contains("Analytics.CustomEvent: Scene Loaded {platform=WebGLPlayer, scene=MainMenu}", AppRun.Log);
			// The page name is lower-cased and prefixed, so "Test" becomes
			// statsPage("smartcity/test").
			App.StatsPage("Test");
			Assert.Equal("statsPage(\"smartcity/test\")", Application.LastExternalCall);
			App.Instance.GetComponent<DataPrivacyBehaviour>().OpenDataURL();
			// The opened URL is only checked after a short wait, so the page is not expected to
			// open during the OpenDataURL call itself.
			AppRun.Do("wait 0.1");
			Assert.Equal("http://localhost/data-privacy", Application.LastOpenedUrl);
		}
	}
}
