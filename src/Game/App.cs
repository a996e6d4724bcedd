/*
 * Central object that survives scene loads and drives app startup, scene navigation and the back
 * key. Awake runs InitApp, which finds the UI managers in the scene and sizes the canvas from
 * screen DPI. Start runs StartApp, which checks Android OBB content, opens the desktop browser
 * view and loads MainMenu. LoadScene records the previous scene on a history stack and runs a
 * coroutine that fades the Preloader in, opens the matching UI screen, loads the scene
 * asynchronously and fades the Preloader out. Back first asks the menus and the camera control,
 * then pops that stack, and quits when the stack is empty.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using ZenFulcrum.EmbeddedBrowser;
using UnityTools;
using UnityTools.Utils;
using UnityTools.Core;
using UnityTools.Screens;
using UnityTools.UI;
using UnityTools.UI.Popups;

namespace Game
{
	public class App : MonoBehaviour
	{
		/// <summary>
		/// Only read in the Windows or macOS editor: simulateMobile makes Mobile report true, and
		/// simulatePhone then makes Phone report true as well.
		/// </summary>
		static bool simulateMobile = false;
		static bool simulatePhone = false;

		/// <summary>
		/// Reference DPIs for canvas scaling; on a mobile device the scale is screen DPI divided by
		/// defaultMobileDpi, and the desktop value is only logged.
		/// </summary>
		public int defaultMobileDpi = 132;
		public int defaultDesktopDpi = 96;
		public float canvasScale = 1.0f;

		public GameObject obbLoader;
		public bool usingObb = false;
		public string packageName = string.Empty;
		public int bundleVersionCode = 100;
		
		public Browser browserPrefab;
		public Transform browserContainer;
		
		/// <summary>
		/// Names of scenes left through LoadScene, most recent on top; Back pops from here, and an
		/// empty stack makes Back quit the app.
		/// </summary>
		Stack<string> scenesHistory;
		string currentSceneName;
		/// <summary>
		/// False until the first scene load, so the very first preloader appears at once instead of
		/// fading in.
		/// </summary>
		bool preloaderFirstUsed;

		static App instance = null;

		void Awake()
		{
			InitApp();
		}

		void Start()
		{
			StartApp();
		}

		void Update()
		{
			ProcessAndroidBackButton();

			// While OBB content is being installed the loader overlay stays visible; it is hidden
			// again as soon as Installing turns false.
			if (ObbInstaller != null && ObbInstaller.UsingObb)
			{
				obbLoader.SetActive(ObbInstaller.Installing);
			}

			// Desktop builds are kept windowed: any switch to full screen is undone on the next
			// frame.
			if (Desktop && UnityEngine.Screen.fullScreen)
			{
				UnityEngine.Screen.fullScreen = false;
			}
		}

		void ProcessAndroidBackButton()
		{
			// Android delivers its hardware back key as Escape; on the listed desktop platforms
			// the Escape key triggers the same Back action.
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor
				|| Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXEditor)
			{
				if (Input.GetKeyDown(KeyCode.Escape))
				{
					Back();
				}
			}
		}
		
		void OnApplicationQuit()
		{
			Settings.ForceSave();
		}

		void InitApp()
		{
			Debug.Log("package name: " + PackageName);
			Debug.Log("bundle version code: " + BundleVersionCode);

			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				// On iOS, screens reporting 132 or 264 DPI use 132 as the mobile reference, so a
				// 264 DPI screen gets a canvas scale of 264 / 132 = 2.
				int dpi = (int)ScreenUtils.Dpi;
				if (dpi == 132 || dpi == 264)
				{
					defaultMobileDpi = 132;
				}
			}
			
			Debug.Log("Streaming Assets Path: " + Application.streamingAssetsPath);
			
			Debug.Log("Android Bundle Version Code: " + BundleVersionCode);
			
			// Keeps this object alive across scene loads, so scenesHistory and currentSceneName
			// persist between scenes.
			DontDestroyOnLoad(gameObject);
			
			if (Application.platform != RuntimePlatform.WebGLPlayer)
			{
				Application.targetFrameRate = 60;
			}
			
			if (Mobile)
			{
				UnityEngine.Screen.fullScreen = true;
			}
			else
			{
				UnityEngine.Screen.fullScreen = false;
			}
			
			scenesHistory = new Stack<string>();
			currentSceneName = string.Empty;
			
			AppData = new AppData();
			
			// These lookups must come before the calls below: Canvas3D.Init, Preloader.Hide,
			// SetCanvasScaleFromDpi and SetDragThreshold all use the references found here.
			CanvasScaler = GameObject.Find("CanvasUI").GetComponent<CanvasScaler>();
			EventSystem = FindObjectOfType<EventSystem>() ;
			ScreenManager = FindObjectOfType<AppScreenManager>();
			PopupManager = FindObjectOfType<PopupManager>();
			Preloader = FindObjectOfType<Preloader>();
			Canvas3D = FindObjectOfType<Canvas3D>();
			
			ObbInstaller = new ObbInstaller();
			
			Canvas3D.Init();
			
			ScreenManager.TabletScreenNameSuffix = string.Empty;
			ScreenManager.TabletDiagonalLimit = float.MaxValue;
			
			if (Desktop)
			{
				gameObject.AddComponent<InternetChecker>();
			}
			
			// Zero time makes the preloader transparent and deactivates it immediately.
			Preloader.Hide(0f);
			
			SetCanvasScaleFromDpi();
			SetDragThreshold();
		}

		void StartApp()
		{
			Debug.Log(Application.internetReachability);
			
			AppAnalytics.AppStart();
			
			// With OBB in use on Android, an existing main OBB file whose content is not yet
			// installed is installed and startup continues; a missing file opens the install
			// screen and returns before any scene is loaded.
			if (Application.platform == RuntimePlatform.Android && ObbInstaller.UsingObb)
			{
				if (ObbInstaller.MainObbFileExists)
				{
					if (!ObbInstaller.ObbContentInstalled)
					{
						ObbInstaller.Install();
					}
				}
				else
				{
					obbLoader.SetActive(false);
					
					string obbFile = AndroidObbUtils.GetMainObbFilepath(PackageName, BundleVersionCode.ToString());
					
					Debug.LogError("Nelze najit rozsirujici instalacni balicek OBB: " + obbFile);
					Debug.Log("Spustim proces pro stazeni balicku...");
					OpenInstallScreen();
					return;
				}
			}
			else
			{
				obbLoader.SetActive(false);
			}
			
			// Desktop players other than WebGL get an embedded browser placed under
			// browserContainer and pointed at the bundled boot page.
			if (Desktop && Application.platform != RuntimePlatform.WebGLPlayer)
			{
				Browser browser = UnityEngine.Object.Instantiate(browserPrefab);
				browser.transform.SetParent(browserContainer, false);
				browser.Url = "localGame://boot.html";
			}
			
			if (Application.platform == RuntimePlatform.WebGLPlayer)
			{
				// Notifies the hosting web page, through its appStartedCallback JavaScript
				// function, that startup has finished.
				Application.ExternalCall("appStartedCallback");
			}
			
			// Not saved to history, so MainMenu becomes the bottom of navigation and Back from it
			// quits.
			LoadScene("MainMenu", false);
		}

		/// <summary>
		/// On a mobile device the scale is screen DPI over defaultMobileDpi, then reduced for
		/// smaller screens; desktop keeps the inspector value of canvasScale, and simulated mobile
		/// keeps it before the diagonal step. Example: 264 DPI on a 7-inch screen gives 264 / 132 =
		/// 2.0, then 2.0 * 0.8 = 1.6.
		/// </summary>
		void SetCanvasScaleFromDpi()
		{
			string platformText = string.Empty;
			int platformDpi = 0;
			
			if (Mobile)
			{
				if (Application.platform == RuntimePlatform.WindowsEditor 
					|| Application.platform == RuntimePlatform.OSXEditor)
				{
					if (simulateMobile)
					{
						platformText = "simulated mobile";
						platformDpi = defaultDesktopDpi;
					}
					else
					{
						platformText = "mobile";
						platformDpi = defaultMobileDpi;
						
						canvasScale = (ScreenUtils.Dpi / defaultMobileDpi);
					}
				}
				else
				{
					platformText = "mobile";
					platformDpi = defaultMobileDpi;
					
					canvasScale = (ScreenUtils.Dpi / defaultMobileDpi);
				}
			}
			else
			{
				platformText = "desktop";
				platformDpi = defaultDesktopDpi;
			}

			canvasScale = UpdateCanvasScaleFromTabletDiagonal(canvasScale);

			CanvasScaler.scaleFactor = canvasScale;
			
			Debug.Log("DPI: " + ScreenUtils.Dpi + "; Platform: " + platformText + "; Default Platform DPI: " + platformDpi + "; Scale: " + canvasScale);
		}

		/// <summary>
		/// Screens of 9 inches or more keep the scale, 8 to under 9 inches get 90 percent and
		/// smaller screens 80 percent; when Mobile is false the value passes through unchanged.
		/// </summary>
		float UpdateCanvasScaleFromTabletDiagonal(float canvasScale)
		{
			if (!Mobile)
			{
				return canvasScale;
			}

			if (ScreenUtils.DiagonalInches >= 9f)
			{
				return canvasScale;
			}

			if (ScreenUtils.DiagonalInches >= 8f)
			{
				return canvasScale * 0.9f;
			}

			return canvasScale * 0.8f;
		}

		void SetDragThreshold()
		{
			float dragThreshold = 0.1f;
			
			// The threshold is a tenth of an inch in pixels: 264 DPI gives (int)26.4 = 26 pixels,
			// and 96 DPI gives 9.
			EventSystem.pixelDragThreshold = (int)(ScreenUtils.Dpi * dragThreshold);
		}
		
		/// <summary>
		/// The preloader appears (instantly the first time, otherwise over a 0.2 s fade), and a 0.3
		/// s wait lets it cover the screen; the matching UI screen is then opened. After 0.1 s more
		/// the 3D canvas is hidden and the scene loads asynchronously. 0.2 s after loading, the
		/// preloader fades out over 0.3 s unless CustomHideFlag was set after Show cleared it.
		/// </summary>
		IEnumerator LoadSceneCoroutine(string sceneName)
		{
			MobileWebView.CloseUniWebView();
		
			if (!preloaderFirstUsed)
			{
				Preloader.Show(0.0f);
				preloaderFirstUsed = true;
			}
			else
			{
				Preloader.Show(0.2f);
			}
			
			yield return new WaitForSeconds(0.3f);
			
			OpenScreenForScene(sceneName);
			
			yield return new WaitForSeconds(0.1f);
			
			Canvas3D.Hide();
			
			AsyncOperation loadSceneOperation = SceneManager.LoadSceneAsync(sceneName);

			yield return loadSceneOperation;
			
			yield return new WaitForSeconds(0.2f);
			
			if (!Preloader.CustomHideFlag)
			{
				Preloader.Hide(0.3f);
			}
			
			if (FilterPanel.Current != null)
			{
				FilterPanel.Current.InitLayers();
			}
		}
		
		/// <summary>
		/// Names starting with Game open GameScreen (GameCity gives GameScreen), Homepage opens
		/// HomepageScreen or HomepageScreenPhone on phones, and every other name opens MainScreen.
		/// </summary>
		void OpenScreenForScene(string sceneName)
		{
			string screenName = "MainScreen";
			if (sceneName.StartsWith("Game"))
			{
				screenName = "GameScreen";
			}
			switch (sceneName)
			{
				case "Homepage":
					screenName = "HomepageScreen";
					break;
			}
			
			if (screenName == "HomepageScreen" && Phone)
			{
				screenName = "HomepageScreenPhone";
			}
			
			if (!string.IsNullOrEmpty(screenName))
			{
				ScreenManager.OpenScreen(new OpenScreenParams(screenName));
			}
		}
		
		public AppData AppData { get; private set; }
		
		public CanvasScaler CanvasScaler { get; private set; }
		
		public EventSystem EventSystem { get; private set; }
		
		public AppScreenManager ScreenManager { get; private set; }
		
		public PopupManager PopupManager { get; private set; }
		
		public Preloader Preloader { get; private set; }
		
		public Canvas3D Canvas3D { get; private set; }
		
		public ObbInstaller ObbInstaller { get; private set; }

		/// <summary>
		/// Looked up lazily with FindObjectOfType and cached; the static properties below go
		/// through it, so they need an App in a loaded scene.
		/// </summary>
		public static App Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<App>();
				}
				return instance;
			}
		}

		/// <summary>
		/// Desktop is simply not Mobile, so WebGL and every platform other than iOS and Android
		/// count as desktop unless mobile is simulated in the editor.
		/// </summary>
		public static bool Desktop
		{
			get { return !Mobile; }
		}

		public static bool Mobile
		{
			get
			{
				if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
				{
					if (simulateMobile)
					{
						return true;
					}
				}
				
				return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
			}
		}
		
		/// <summary>
		/// Requires Mobile; outside the editor simulation it means a diagonal of at most 6.5
		/// inches, so a 6.1-inch screen is a phone and a 7-inch tablet is not.
		/// </summary>
		public static bool Phone
		{
			get 
			{ 
				if (!Mobile)
				{
					return false;
				}
				
				if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
				{
					if (simulatePhone)
					{
						return true;
					}
				}
			
				return Mobile && ScreenUtils.DiagonalInches <= 6.5f; 
			}
		}

		public static int BundleVersionCode
		{
			get { return Instance.bundleVersionCode; }
		}

		public static string PackageName
		{
			get { return Instance.packageName; }
		}

		public static bool UsingObb
		{
			get { return Instance.usingObb; }
		}
		
		/// <summary>
		/// Prefixes the page with smartcity, lowercases the result and passes it to the page's
		/// statsPage JavaScript function; for example, Map/Detail becomes smartcity/map/detail.
		/// </summary>
		public static void StatsPage(string page)
		{
			string analyticsRootPage = "smartcity";
			page = analyticsRootPage + "/" + page;
			page = page.ToLower();
			
			Debug.Log("Unity stats page: " + page);
			
			Application.ExternalCall("statsPage", page);
		}
	
		/// <summary>
		/// Back button
		/// </summary>
		public void Back()
		{
			// Each handler in turn can consume the back action: the phone or normal menu, then the
			// scene camera control, and only then the scene history. Desktop first restores the
			// default cursor.
			if (Desktop)
			{
				Cursor.SetCursor(null, Vector2.zero, CursorMode.ForceSoftware);
			}
			
			if (Phone)
			{
				MenuPhone menuPhone = FindObjectOfType<MenuPhone>();
				if (menuPhone != null)
				{
					if (menuPhone.Back())
					{
						return;
					}
				}
			}
			else
			{
				Menu menu = FindObjectOfType<Menu>();
				if (menu != null)
				{
					if (menu.Back())
					{
						return;
					}
				}
			}
			
			SceneCameraControl sceneCameraControl = FindObjectOfType<SceneCameraControl>();
			if (sceneCameraControl != null)
			{
				if (sceneCameraControl.Back())
				{
					return;
				}
			}
			
			if (scenesHistory.Count > 0)
			{
				FilterPanel.FilterPanelOpened = false;

				string sceneName = scenesHistory.Pop();
				// Loaded without saving to history, so the scene being left is not pushed and
				// repeated Back presses walk down the stack.
				LoadScene(sceneName, false);
			}
			else
			{
				Debug.Log("Quit");
				Application.Quit();
			}
		}
		
		public string CurrentSceneName
		{
			get { return currentSceneName; }
		}
		
		public Stack<string> ScenesHistory
		{
			get { return scenesHistory; }
		}
		
		public void LoadScene(string sceneName, bool saveToHistory = true)
		{
			// The scene being left is pushed only when requested and when one exists, so the first
			// load never pushes an empty name; currentSceneName changes at once, before the
			// coroutine has actually loaded the scene.
			if (saveToHistory && !string.IsNullOrEmpty(currentSceneName))
			{
				scenesHistory.Push(currentSceneName);
			}
			
			AppAnalytics.SceneLoaded(sceneName);
			
			currentSceneName = sceneName;
			
			StartCoroutine(LoadSceneCoroutine(sceneName));
		}
		
		public void OpenInstallScreen(bool loadScene = false)
		{
			if (loadScene)
			{
				SceneManager.LoadScene("Install");
			}
		
			ScreenManager.OpenScreen(new OpenScreenParams("InstallScreen"));
			// Both screen history and scene history are cleared, so a later Back cannot return to
			// earlier scenes and quits unless a menu or the camera control handles it.
			ScreenManager.ClearHistory();
			scenesHistory = new Stack<string>();
		}
		
		public void OpenHomepageScreen()
		{
			SceneManager.LoadScene("Homepage");

			if (Phone)
			{
				ScreenManager.OpenScreen(new OpenScreenParams("HomepageScreenPhone"));
			}
			else
			{
				ScreenManager.OpenScreen(new OpenScreenParams("HomepageScreen"));
			}

			// Clears history the same way as OpenInstallScreen, making the homepage the new bottom
			// of navigation.
			ScreenManager.ClearHistory();
			scenesHistory = new Stack<string>();
		}

		public void SetHigQuality()
		{
			// Uses 4x multisampling and full-resolution textures; SetLowQuality turns
			// multisampling off and halves texture resolution with masterTextureLimit 1.
			QualitySettings.antiAliasing = 4;
			QualitySettings.masterTextureLimit = 0;
		}
		
		public void SetLowQuality()
		{
			QualitySettings.antiAliasing = 0;
			QualitySettings.masterTextureLimit = 1;
		}
	}
}
