// Scenes Boot and Main: the app shell (App, CanvasUI with the screen manager, preloader, Canvas3D) and its screen
// prefabs MainScreen, GameScreen, HomepageScreen and HomepageScreenPhone with the content prefabs.
using Game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityTools.UI;
using UnityTools.UI.Popups;
using ZenFulcrum.EmbeddedBrowser;
using static Example.SceneKit;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>Stand-in settings of the App component that the example sets (e.g. the OBB package name).</summary>
		public static string PackageName = "cz.energy.city";
		/// <summary>
		/// Copied into the App by MainScene together with PackageName and UsingObb.
		/// </summary>
		public static int BundleVersionCode = 100;
		/// <summary>The OBB build variant (Android content in an expansion file); --obb-server turns it on.</summary>
		public static bool UsingObb;

		/// <summary>
		/// Builds the Boot scene: a Game.Boot node plus a separate BootCanvas holding a 64x64
		/// loader image, whose GameObject is written into Boot's animatedLoader field by name
		/// through Set.
		/// </summary>
		[Scene("Boot")]
		static void Boot()
		{
			Game.Boot boot = Node<Game.Boot>("Boot");
			Set(boot, "animatedLoader", Ui<Image>("AnimatedLoader", Node<Canvas>("BootCanvas").transform, 64f, 64f).gameObject);
		}

		[Scene("Main")]
		static void MainScene()
		{
			Game.App app = Node<Game.App>("App");
			// UsingObb keeps its default of false unless it is set before this scene is built, and
			// the App gets the value current at build time.
			app.usingObb = UsingObb;
			app.packageName = PackageName;
			app.bundleVersionCode = BundleVersionCode;
			// Everything in this scene is parented under app.transform, so the event system,
			// loaders, canvases and screens all live in the App's hierarchy.
			Node<EventSystem>("EventSystem", app.transform);
			app.gameObject.AddComponent<DataPrivacyBehaviour>();
			app.obbLoader = Node("ObbLoader", app.transform);
			app.browserContainer = Node("BrowserContainer", app.transform).transform;
			app.browserPrefab = Prefab(Node<Browser>("Browser"));

			Transform background = Node<Canvas>("BackgroundCanvas", app.transform).transform;
			Ui<Image>("Background", background).raycastTarget = false;

			CanvasScaler scaler = Node<CanvasScaler>("CanvasUI", app.transform);
			Transform canvas = scaler.transform;
			AppScreenManager screens = Ui<AppScreenManager>("ScreenManager", canvas);
			// BuildAll calls every [ScreenPrefab] method in this class right now, so every screen
			// prefab, including the Install screen, is built while the Main scene is built. The
			// array follows the order in which reflection returns the methods.
			Set(screens, "screens", BuildAll<UnityTools.Screens.Screen>(typeof(ScreenPrefabAttribute)));
			Ui<PopupManager>("PopupManager", canvas);
			Canvas3D canvas3D = Ui<Canvas3D>("Canvas3D", canvas);
			canvas3D.cameraShot = Ui<RawImage>("CameraShot", canvas3D.transform);
			// The shell's back button sits directly on the canvas and calls app.Back. Canvas3D
			// receives only its GameObject.
			canvas3D.back = Button("Back", canvas, app.Back).gameObject;
			Ui<CanvasGroup>("Preloader", canvas).gameObject.AddComponent<Preloader>();
		}

		static Button BackButton(string name, Transform parent, UnityEngine.Events.UnityAction action)
		{
			// Every back button gets the label "<".
			return Button(name, parent, action, "<");
		}

		static ContentManager Contents(string name, Transform parent)
		{
			// Each call builds a new ContentManager with its own five content prefabs, so the side
			// menu, the phone menu and both homepage screens never share content prefab instances.
			ContentManager manager = Ui<ContentManager>(name, parent);
			manager.contentPrefabs = manager.gameObject.AddComponent<ContentPrefabs>();
			manager.contentPrefabs.prefabs = new ContentBase[] { DesktopHtml(), MobileHtml(), Prefab(Ui<WebGLHtmlContent>("WebGLHtmlContent", null)),
				Panel("PokusContent", "Pokus", "Obsah podle třídy."), Panel("ElektrarnaContent", "O elektrárně", "Elektrárna vyrábí proud pro celé město.") };
			return manager;
		}

		/// <summary>A content prefab named by a mapping's ContentClass or a config file's Class: a plain ContentBase with static UI.</summary>
		static ContentBase Panel(string name, string title, string text)
		{
			ContentBase content = Ui<ContentBase>(name, null);
			// The title is lifted 40 units so that it sits above the Text label, which keeps the
			// default position.
			Label("Title", content.transform, title, 600f).rectTransform.anchoredPosition = new Vector2(0f, 40f);
			Label("Text", content.transform, text, 600f);
			return Prefab(content);
		}

		static ContentBase DesktopHtml()
		{
			DesktopHtmlContent content = Ui<DesktopHtmlContent>("DesktopHtmlContent", null);
			// The Browser component goes on the content's root object. The page image and the
			// 64x64 loader are its children.
			content.browser = content.gameObject.AddComponent<Browser>();
			content.rawImage = Ui<RawImage>("Page", content.transform);
			content.loader = Ui<Image>("Loader", content.transform, 64f, 64f).gameObject;
			return Prefab(content);
		}

		static ContentBase MobileHtml()
		{
			HtmlContent content = Ui<HtmlContent>("HtmlContent", null);
			// The field name backgound is used as spelled in HtmlContent.
			content.backgound = content.gameObject.AddComponent<Image>();
			content.loader = Ui<Image>("Loader", content.transform, 64f, 64f).gameObject;
			content.infoText = Label("InfoText", content.transform);
			return Prefab(content);
		}

		static Sprite[] Icons()
		{
			// Each call returns a new array of five 48x48 placeholder sprites, in this order, for
			// the side-menu and phone-menu button templates.
			string[] names = { "About", "Help", "Video", "Pokus", "Info" };
			Sprite[] icons = new Sprite[names.Length];
			for (int i = 0; i < names.Length; i++)
				icons[i] = Sprite.Placeholder(names[i], 48, 48);
			return icons;
		}

		[ScreenPrefab]
		static UnityTools.Screens.Screen MainScreenPrefab()
		{
			MainScreen screen = Ui<MainScreen>("MainScreen", null, 1f, 1f);
			Transform root = screen.transform;
			// Both back buttons are created before SideMenu and PhoneMenu run, because those read
			// screen.backButton and screen.backButtonPhone.
			screen.backButton = BackButton("BackButton", root, screen.BackButtonHandler).gameObject;
			screen.backButtonPhone = BackButton("BackButtonPhone", root, screen.BackButtonHandler).gameObject;
			screen.detailButton = Button("DetailButton", root, screen.DetailButtonHandler, "Detail");

			screen.sectionTitle = Ui<SectionTitle>("SectionTitle", root, 300f, 50f);
			screen.sectionTitle.titleText = Label("TitleText", screen.sectionTitle.transform);
			screen.sectionTitle.titleText.gameObject.AddComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
			screen.sectionTitlePhone = Label("SectionTitlePhone", root);

			BottomInfoPanel info = Ui<BottomInfoPanel>("BottomInfoPanel", root, 600f, 80f);
			screen.bottomInfoPanel = info;
			info.gameObject.AddComponent<VerticalLayoutAlign>();
			Set(info, "infoText", Label("InfoText", info.transform, "", 560f));
			Set(info, "closeButton", Button("CloseButton", info.transform, info.CloseButtonClickHandler, "x", 40f, 40f).gameObject);

			screen.logo = Ui<Logo>("Logo", root, 80f, 80f).gameObject;
			screen.logo.AddComponent<Image>();
			// Game.App.Instance is read while the prefab is built, not when it is clicked, so the
			// listener is bound to whatever that property returns at build time.
			screen.logo.AddComponent<Button>().onClick.AddListener(Game.App.Instance.OpenHomepageScreen);
			screen.logo.GetComponent<Logo>().squares = new Transform[] { Ui("Square1", screen.logo.transform, 30f, 30f), Ui("Square2", screen.logo.transform, 30f, 30f) };

			NavigationPanel navigation = Ui<NavigationPanel>("NavigationPanel", root, 600f, 40f);
			navigation.buttons = new NavigationPanelButton[3];
			navigation.separators = new GameObject[2];
			// Three navigation buttons, each 180x40. The persistent listener passes the index i to
			// ButtonClickHandler. The i < 2 test adds the ">" separators 0 and 1, which sit
			// between the buttons.
			for (int i = 0; i < 3; i++)
			{
				Button button = Button("NavigationButton" + i, navigation.transform, null, null, 180f, 40f);
				button.onClick.AddPersistentListener(navigation, "ButtonClickHandler", i);
				button.gameObject.AddComponent<HorizontalLayoutAlign>();
				navigation.buttons[i] = button.gameObject.AddComponent<NavigationPanelButton>();
				navigation.buttons[i].text = Label("Text", button.transform);
				if (i < 2)
					navigation.separators[i] = Label("Separator" + i, navigation.transform, ">", 20f).gameObject;
			}
			screen.navigationPanel = navigation.gameObject;

			screen.popup = Ui<Game.Popup>("Popup", root, 500f, 300f);
			// The Layout child must be the popup's first child: GetChild(0) below relies on it to
			// put the message text and the close button inside the layout.
			Ui<VerticalLayoutAlign>("Layout", screen.popup.transform);
			Set(screen.popup, "messageText", Label("MessageText", screen.popup.transform.GetChild(0), "", 460f));
			Button close = Button("CloseButton", screen.popup.transform.GetChild(0), screen.popup.CloseHandler);
			Set(screen.popup, "buttonText", Label("Text", close.transform));

			RectTransform fullscreen = Ui("FullscreenContainer", root);
			// The fullscreen container is created first so that SideMenu can keep a reference to
			// it.
			screen.menu = SideMenu(root, fullscreen, screen.backButton);
			screen.menuPhone = PhoneMenu(screen, root);
			Tools(root);
			Filters(root);
			return Prefab(screen);
		}

		/// <summary>
		/// The widths fit together: the button container is 273 wide, and each menu button is made
		/// of a 48 icon plus a 225 label (48 + 225 = 273). The content manager's left offset of 273
		/// starts the content just right of that strip.
		/// </summary>
		static Menu SideMenu(Transform root, RectTransform fullscreen, GameObject backButton)
		{
			Menu menu = Ui<Menu>("Menu", root);
			menu.fullscreenContainer = fullscreen;
			menu.backButton = backButton;
			menu.buttonsContainerRt = Ui("Buttons", menu.transform, 273f, 50f);
			menu.menuAnimatedContent = Ui<MenuAnimatedContent>("AnimatedContent", menu.transform, 1f, 48f);
			menu.contentManager = Contents("ContentManager", menu.transform);
			menu.contentManager.RectTransform.offsetMin = new Vector2(273f, 0f);
			menu.maximizeSprite = Sprite.Placeholder("Maximize", 32, 32);
			menu.minimizeSprite = Sprite.Placeholder("Minimize", 32, 32);
			menu.fullscreenIcon = Button("FullscreenButton", menu.transform, menu.SwitchFullscreenButtonHandler, null, 40f, 40f).GetComponent<Image>();
			// The fullscreen icon starts with the maximize sprite.
			menu.fullscreenIcon.sprite = menu.maximizeSprite;

			MenuButton button = Ui<MenuButton>("MenuButton", menu.buttonsContainerRt, 273f, 48f);
			button.iconBackground = Ui<Image>("IconBackground", button.transform, 48f, 48f);
			button.iconImage = Button("Icon", button.transform, button.IconClickHandler, null, 48f, 48f).GetComponent<Image>();
			button.labelContainer = Ui("LabelContainer", button.transform, 225f, 48f).gameObject;
			button.labelImage = Button("Label", button.labelContainer.transform, button.LabelClickHanlder, null, 225f, 48f).GetComponent<Image>();
			button.labelRt = button.labelImage.rectTransform;
			button.labelText = Label("Text", button.labelRt);
			button.labelText.raycastTarget = false;
			button.iconSprites = Icons();
			menu.menuButtonPrefab = button;
			return menu;
		}

		static MenuPhone PhoneMenu(MainScreen screen, Transform root)
		{
			MenuPhone menu = Ui<MenuPhone>("MenuPhone", root);
			// The phone content manager is a child of the screen root, not of the menu, and starts
			// inactive. Its close button, added below, calls the menu's
			// ContentManagerCloseButtonHandler.
			ContentManager contents = Contents("PhoneContentManager", root);
			contents.gameObject.SetActive(false);
			Set(menu, "contentManager", contents);
			Set(menu, "backButton", screen.backButtonPhone);
			Button menuButton = Button("MenuPhoneButton", root, null, "Menu");
			// The persistent listener passes false to MainScreen.MenuPhoneButtonHandler.
			menuButton.onClick.AddPersistentListener(screen, "MenuPhoneButtonHandler", false);
			Set(menu, "menuButton", menuButton.gameObject);
			ResponsiveGridContent grid = Ui<ResponsiveGridContent>("Grid", menu.transform);
			Set(menu, "responsiveGridContent", grid);
			Button("CloseButton", contents.transform, menu.ContentManagerCloseButtonHandler, "x", 40f, 40f);

			// The grid-button template is a 150x150 child of the grid, with a ResponsiveChildView
			// and a runtime click listener.
			MenuPhoneButton template = Ui<MenuPhoneButton>("MenuPhoneGridButton", grid.transform, 150f, 150f);
			template.gameObject.AddComponent<ResponsiveChildView>();
			template.background = template.gameObject.AddComponent<Image>();
			template.gameObject.AddComponent<Button>().onClick.AddListener(template.ClickHanlder);
			template.iconImage = Ui<Image>("Icon", template.transform, 48f, 48f);
			template.labelText = Label("Text", template.transform);
			template.iconSprites = Icons();
			Set(menu, "menuPhoneButton", template);
			return menu;
		}
	
		static void Filters(Transform root)
		{
			FilterPanel panel = Ui<FilterPanel>("FilterPanel", root, 300f, 400f);
			// The filter button is placed on the screen root, outside the panel it opens.
			panel.filterPanelButton = Button("FilterButton", root, panel.FilterButtonClickHandler, "Filtr");
			panel.filterPanelButton.gameObject.AddComponent<FilterButton>();
			panel.content = Ui("Content", panel.transform);
			// The switch-button template is a child of panel.content. Its Button click is wired to
			// its own FilterSwitchButton.ClickHandler, and its Image doubles as the icon.
			panel.switchButtonPrefab = Button("FilterSwitchButton", panel.content, null, null, 280f, 50f).gameObject.AddComponent<FilterSwitchButton>();
			panel.switchButtonPrefab.GetComponent<Button>().onClick.AddListener(panel.switchButtonPrefab.ClickHandler);
			panel.switchButtonPrefab.icon = panel.switchButtonPrefab.GetComponent<Image>();
			panel.switchButtonPrefab.text = Label("Text", panel.switchButtonPrefab.transform);
		}

		[Scene("Homepage")]
		static void Homepage()
		{
			// The Homepage scene holds nothing but a camera tagged MainCamera.
			Node<Camera>("Main Camera").tag = "MainCamera";
		}

		/// <summary>Quality and debug tools and device helpers of the screen (jobs A16, A17).</summary>
		static void Tools(Transform root)
		{
			RectTransform tools = Ui("Tools", root, 400f, 60f);
			tools.gameObject.AddComponent<HideOnPhone>();
			QualitySwitchButton quality = Button("QualitySwitchButton", tools, null, null, 60f, 60f).gameObject.AddComponent<QualitySwitchButton>();
			quality.GetComponent<Button>().onClick.AddListener(quality.ClickHandler);
			quality.icon = quality.GetComponent<Image>();
			quality.text = Label("Text", quality.transform, "HQ");
			AASwitch aa = Button("AASwitch", tools, null, null, 60f, 60f).gameObject.AddComponent<AASwitch>();
			aa.GetComponent<Button>().onClick.AddListener(aa.Switch);
			aa.text = Label("Text", aa.transform);
			// ShadowSwitch sits on the Tools object itself, so it is not one of the children laid
			// out below.
			tools.gameObject.AddComponent<ShadowSwitch>();
			// The FPS label goes under the FPSCounter node, which is looked up by name.
			Ui<FPSCounter>("FPSCounter", tools, 60f, 30f).text = Label("Text", tools.Find("FPSCounter"));
			Ui<Image>("ControlImage", tools, 60f, 60f).gameObject.AddComponent<ControlImage>();
			Set(tools.Find("ControlImage").GetComponent<ControlImage>(), "desktop", Sprite.Placeholder("ControlsDesktop", 60, 60));
			CursorButton cursor = Button("CursorButton", tools, null, "?", 60f, 60f).gameObject.AddComponent<CursorButton>();
			Set(cursor, "cursorTexture", new Texture2D(32, 32) { name = "HandCursor" });
			Ui<Image>("TabletOnly", tools, 60f, 60f).gameObject.AddComponent<HideOnTablet>();
			// Tools has six children: quality, AA, FPS counter, control image, cursor and
			// tablet-only. They are spread 70 apart as x = i*70 - 170, which gives -170, -100,
			// -30, 40, 110 and 180.
			for (int i = 0; i < tools.childCount; i++)
				((RectTransform)tools.GetChild(i)).anchoredPosition = new Vector2(i * 70f - 170f, 0f);

			DebugPanel panel = Ui<DebugPanel>("DebugPanel", root, 300f, 400f);
			Set(panel, "defaultMaterial", new Material((Shader)null) { name = "Default" });
			// Five debug buttons labelled 1 to 5. Each passes its number to
			// DebugButtonClickHandler.
			for (int i = 1; i <= 5; i++)
				Button("DebugAction" + i, panel.transform, null, i.ToString()).onClick.AddPersistentListener(panel, "DebugButtonClickHandler", i);
			Button("CloseButton", panel.transform, panel.CloseButtonClickHandler, "x");
			// DebugButton is placed on the screen root, with references to the panel and its own
			// FPS label.
			DebugButton debug = Ui<Image>("DebugButton", root, 40f, 40f).gameObject.AddComponent<DebugButton>();
			Set(debug, "debugPanel", panel);
			Set(debug, "fpsText", Label("FpsText", root));
		}

		[ScreenPrefab]
		static UnityTools.Screens.Screen GameScreenPrefab()
		{
			GameScreen screen = Ui<GameScreen>("GameScreen", null, 1f, 1f);
			Set(screen, "gameContainer", Ui<GameContainer>("GameContainer", screen.transform));
			// The container is found again by name so that it can receive one game view from each
			// [GameViewPrefab] method.
			Set(screen.transform.Find("GameContainer").GetComponent<GameContainer>(), "gamePrefabs", BuildAll<GameView>(typeof(GameViewPrefabAttribute)));
			// This back button is not stored in a field. Its click handler is its only link to the
			// screen.
			BackButton("BackButton", screen.transform, screen.BackButtonHandler);
			return Prefab(screen);
		}

		[ScreenPrefab]
		static UnityTools.Screens.Screen HomepageScreenPrefab()
		{
			// Both homepage prefabs come from the same builder and differ only in name.
			return Homepage("HomepageScreen");
		}

		[ScreenPrefab]
		static UnityTools.Screens.Screen HomepageScreenPhonePrefab()
		{
			return Homepage("HomepageScreenPhone");
		}

		static UnityTools.Screens.Screen Homepage(string name)
		{
			HomepageScreen screen = Ui<HomepageScreen>(name, null, 1f, 1f);
			// TopPanel is 0 wide and 80 high.
			screen.topPanel = Ui<TopPanel>("TopPanel", screen.transform, 0f, 80f);
			ResponsiveGridContent grid = Ui<ResponsiveGridContent>("Grid", screen.transform);
			string[] items = { "Mesto", "OAplikaci", "Napoveda", "Domacnost" };
			grid.initChilds = new ResponsiveChildView[items.Length];
			for (int i = 0; i < items.Length; i++)
			{
				// Four 200x200 items. Item i passes i to MenuItemSelected, so Mesto is 0 and
				// Domacnost is 3.
				Button item = Button("MenuItem" + i, grid.transform, null, items[i], 200f, 200f);
				grid.initChilds[i] = item.gameObject.AddComponent<ResponsiveChildView>();
				item.onClick.AddPersistentListener(screen, "MenuItemSelected", i);
			}
			// hideOnDesktop holds only the MobileOnly image in the top panel.
			screen.hideOnDesktop = new GameObject[] { Ui<Image>("MobileOnly", screen.topPanel.transform, 60f, 60f).gameObject };
			screen.contentManager = Contents("ContentManager", screen.transform);
			// The close button is placed inside the content manager and calls the screen's
			// CloseContentManager.
			Button("CloseButton", screen.contentManager.transform, screen.CloseContentManager, "x", 40f, 40f);
			return Prefab(screen);
		}
	}
}
