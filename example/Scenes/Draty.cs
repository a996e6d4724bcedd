// The Draty power-network game: the GameDraty view prefab (menu, GUI with its hidden toggles, context menus, info panel,
// top score, how to play, tutorial), the world scene GameDraty (board camera, prefab factory, three small made-up boards)
// and the developer harness GameDratyDevel. World units: 1 = 10 screen pixels at full zoom-out on 1920x1080; a board is
// 192 x 120 and the camera starts at its bottom, so world (x, y) is at screen (960 + 10x, 600 + 10y).
using App.Scripts.Screens.GameScreen.Games.GameDraty;
using Game;
using Game.Draty;
using Game.DratyGameDraty;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Example.SceneKit;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// One text per tutorial step. DratyView makes one Step object per entry and passes its
		/// index to CloseStep, so the order here is the step order.
		/// </summary>
		static readonly string[] DratyTutorialTexts =
		{
			"Podržte tlačítko vedení u zdroje a táhněte: postavíte vedení 110 kV.",
			"Klikněte na konec vedení a přepněte ho na transformátor 110/22 kV.",
			"Z transformátoru veďte vedení 22 kV k továrně.",
			"Továrna je připojena.",
			"Klikněte na budovu a podívejte se, jaké napětí potřebuje.",
			"Každá budova potřebuje své napětí.",
			"Z transformátoru 22/0,4 kV připojte dům vedením 0,4 kV.",
			"Dům je připojen.",
			"Všechno je připojeno. Hru dokončíte tlačítkem Hotovo."
		};

		/// <summary>
		/// Builds the view with no parent and stores it as a prefab. The developer scene builds the
		/// same view under its own canvas.
		/// </summary>
		[GameViewPrefab]
		static GameView DratyViewPrefab()
		{
			return Prefab(DratyView(null));
		}

		/// <summary>Pins a rect to a point of its parent (anchor = pivot) at an offset.</summary>
		static T Pin<T>(T c, float ax, float ay, float x, float y) where T : Component
		{
			// Anchors and pivot share one point, so the offset is measured from that point of the
			// parent. (1, 0.5, -180, 0) puts the rect's right middle 180 px left of the parent's
			// right middle.
			RectTransform r = (RectTransform)c.transform;
			r.anchorMin = r.anchorMax = r.pivot = new Vector2(ax, ay);
			r.anchoredPosition = new Vector2(x, y);
			return c;
		}

		/// <summary>A strip along the top of the parent.</summary>
		static RectTransform TopStrip(RectTransform r, float height)
		{
			// Full-width anchoring at the top edge with a top-right pivot. A sizeDelta x of 0
			// keeps the parent's width, and the strip hangs down by height.
			r.anchorMin = new Vector2(0f, 1f);
			r.anchorMax = r.pivot = Vector2.one;
			r.sizeDelta = new Vector2(0f, height);
			return r;
		}

		static Button DratyButton(string name, Transform parent, Object target, string method, object argument, string label)
		{
			Button button = Button(name, parent, null, label);
			// The listener carries a fixed argument. The level buttons and tutorial Close buttons
			// below use this to pass a level id or step index.
			button.onClick.AddPersistentListener(target, method, argument);
			return button;
		}

		static GameDraty DratyView(Transform parent)
		{
			GameDraty view = Ui<GameDraty>("GameDraty", parent);
			// ResizeListener watches a rect that GameScreenDevel keeps at the screen's size.
			Set(view.gameObject.AddComponent<ResizeListener>(), "referenceTransform", Ui<GameScreenDevel>("ScreenSize", view.transform, 1f, 1f).transform);
			view.gameObject.AddComponent<GamePlanResizeHandler>();

			GUI gui = Ui<GUI>("GUI", view.transform);
			// A 45 px bar across the top of the GUI. Back sits 5 px from the left edge, and the
			// three labels start 120, 330 and 440 px from the left.
			RectTransform strip = TopStrip(Ui<Image>("TopStrip", gui.transform).rectTransform, 45f);
			Pin(Button("Back", strip, view.TopMenuBack, "Zpět", 100f, 40f), 0f, 0.5f, 5f, 0f);
			Set(gui, "TotalPrice", Pin(Label("TotalPrice", strip), 0f, 0.5f, 120f, 0f));
			Set(gui, "ConnectedAccessPoints", Pin(Label("ConnectedAccessPoints", strip, "", 100f), 0f, 0.5f, 330f, 0f));
			Set(gui, "Time", Pin(Label("Time", strip, "", 100f), 0f, 0.5f, 440f, 0f));
			// On the right side, How to play sits 180 px in and Finish sits 5 px in.
			Pin(Button("HowToPlayPopup", strip, gui.HowToPlayBtnHandler, "Jak hrát"), 1f, 0.5f, -180f, 0f);
			Set(gui, "FinishGameBtn", Pin(Button("Finish", strip, gui.FinishGameBtnHandler, "Hotovo"), 1f, 0.5f, -5f, 0f));
			string[] groups = { "dragMode", "voltage" };
			string[][] toggles = { new[] { "dragModeLine", "dragModeMove" }, new[] { "voltage04kV", "voltage22kV", "voltage110kV" } };
			// Two groups at g * 250 - 100 from the strip's centre: drag mode at -100 and voltage
			// at +150.
			for (int g = 0; g < 2; g++)
			{
				ToggleGroup group = Pin(Ui<ToggleGroup>(groups[g], strip, 200f, 40f), 0.5f, 0.5f, g * 250f - 100f, 0f);
				Set(gui, groups[g], group);
				for (int i = 0; i < toggles[g].Length; i++)
				{
					Toggle toggle = Ui<Toggle>(toggles[g][i], group.transform, 60f, 40f);
					toggle.group = group;
					// Drag mode starts on its first toggle (line), voltage on its third (110 kV).
					// All toggles share their group.
					toggle.isOn = i == (g == 0 ? 0 : 2);
					Set(gui, toggles[g][i], toggle);
				}
			}

			// The node menu, line menu and info panel are all 400x170, pinned 10 px into the GUI's
			// bottom-left corner, so they overlap.
			ContextMenuNode nodeMenu = Pin(Ui<Image>("NodeMenu", gui.transform, 400f, 170f), 0f, 0f, 10f, 10f).gameObject.AddComponent<ContextMenuNode>();
			Set(nodeMenu, "descriptionText", Label("Description", nodeMenu.transform, "", 380f));
			Set(nodeMenu, "priceText", Label("Price", nodeMenu.transform, "", 380f));
			Set(nodeMenu, "removeNodeBtn", Button("Remove", nodeMenu.transform, nodeMenu.RemoveNodeBtnHandler, "Odstranit"));
			Set(nodeMenu, "switchToTransformatorBtn", Button("Switch", nodeMenu.transform, nodeMenu.SwitchToTransformatorBtnHandler, "Transformátor"));
			Button("Close", nodeMenu.transform, nodeMenu.Close, "Zavřít");
			ContextMenuLine lineMenu = Pin(Ui<Image>("LineMenu", gui.transform, 400f, 170f), 0f, 0f, 10f, 10f).gameObject.AddComponent<ContextMenuLine>();
			Set(lineMenu, "descriptionText", Label("Description", lineMenu.transform, "", 380f));
			Set(lineMenu, "pricePerKmText", Label("PricePerKm", lineMenu.transform, "", 380f));
			Set(lineMenu, "priceText", Label("Price", lineMenu.transform, "", 380f));
			Button("Remove", lineMenu.transform, lineMenu.RemoveLineBtnHandler, "Odstranit");
			Button("Close", lineMenu.transform, lineMenu.Close, "Zavřít");
			InfoPanel info = Pin(Ui<Image>("InfoPanel", gui.transform, 400f, 170f), 0f, 0f, 10f, 10f).gameObject.AddComponent<InfoPanel>();
			// The three labels take the names of the InfoPanel fields they fill.
			foreach (string field in new[] { "Label", "Text", "Voltage" })
				Set(info, field, Label(field, info.transform, "", 380f));
			Button("Close", info.transform, info.Close, "Zavřít");

			// The menu covers the view with a background image, a 60 px title bar and a 40 px
			// title.
			DratyMenu menu = Ui<DratyMenu>("DratyMenu", view.transform);
			menu.gameObject.AddComponent<Image>();
			Set(menu, "titleBG", TopStrip(Ui<Image>("TitleBG", menu.transform).rectTransform, 60f));
			Set(menu, "title", TopStrip(Label("Title", menu.transform, "Dráty").rectTransform, 40f));
			Set(menu, "subTitle", Pin(Label("SubTitle", menu.transform, "Postavte elektrickou síť", 400f), 0.5f, 1f, 0f, -100f).rectTransform);
			// The level buttons sit at y 60, 0 and -60. Each calls OpenLevel with "level1" to
			// "level3", the ids that DratyPlan gives the boards in GameDraty.
			for (int i = 1; i <= 3; i++)
				Pin(DratyButton("Level" + i, menu.transform, menu, "OpenLevel", "level" + i, "Úroveň " + i), 0.5f, 0.5f, 0f, 120f - 60f * i);
			// Two more menu buttons sit below the levels, at -130 and -190.
			Pin(Button("HowToPlayMenu", menu.transform, menu.HowToPlay, "Jak hrát"), 0.5f, 0.5f, 0f, -130f);
			Pin(Button("TopScoreMenu", menu.transform, menu.TopScore, "Nejlepší výsledky"), 0.5f, 0.5f, 0f, -190f);

			HowToPlay how = Ui<HowToPlay>("HowToPlay", view.transform);
			how.gameObject.AddComponent<Image>();
			RectTransform viewPort = Ui("ViewPort", how.transform);
			GridLayoutGroup grid = Ui<GridLayoutGroup>("Content", viewPort);
			// A top strip of height 0 keeps the grid as wide as the viewport and anchored at its
			// top. Its two text cells are 480x300.
			TopStrip((RectTransform)grid.transform, 0f);
			grid.cellSize = new Vector2(480f, 300f);
			Label("Lines", grid.transform, "Vedení táhněte z nabídky uzlu. Musí mít správné napětí, nesmí být delší, než dovoluje, ani křížit překážky.", 480f, 300f);
			Label("Transformators", grid.transform, "Konec vedení přepněte na transformátor nebo klikněte do plochy. Připojte všechna odběrná místa co nejlevněji.", 480f, 300f);
			Set(how, "ViewPort", viewPort);
			Set(how, "Content", grid.transform);
			Set(how, "Grid", grid);
			Pin(Button("Close", how.transform, how.Close, "Zavřít"), 1f, 1f, -5f, -5f);

			TopScore top = Ui<TopScore>("TopScore", view.transform);
			top.gameObject.AddComponent<Image>();
			Label("Title", top.transform, "Nejlepší výsledky");
			string[] columns = { "name", "prize", "time" };
			// Each level gets a table of 5 rows by 3 columns. cells[c][row] collects one column,
			// stored under names like "names1", "prizes2" or "times3".
			for (int level = 1; level <= 3; level++)
			{
				Transform table = Ui("Level" + level, top.transform, 600f, 250f);
				Text[][] cells = { new Text[5], new Text[5], new Text[5] };
				for (int row = 0; row < 5; row++)
				{
					Transform line = Ui("Row" + row, table, 600f, 40f);
					for (int c = 0; c < 3; c++)
						cells[c][row] = Label(columns[c], line);
				}
				for (int c = 0; c < 3; c++)
					Set(top, columns[c] + "s" + level, cells[c]);
			}
			// The new-record dialog holds price and time labels and a name field. The field shows
			// its text through a 300 px label.
			GameObject dialog = Ui<Image>("NewRecordDialog", top.transform, 500f, 300f).gameObject;
			Set(top, "newHighScoreDialog", dialog);
			Set(top, "newRecordPrice", Label("NewRecordPrice", dialog.transform));
			Set(top, "newRecordTime", Label("NewRecordTime", dialog.transform));
			InputField input = Ui<Image>("NewRecordName", dialog.transform, 300f, 40f).gameObject.AddComponent<InputField>();
			input.textComponent = Label("Text", input.transform, "", 300f);
			Set(top, "newRecordName", input);
			Button("NewRecordOk", dialog.transform, top.NewRecordOkHandler, "OK");
			Pin(Button("Close", top.transform, top.Close, "Zavřít"), 1f, 1f, -5f, -5f);

			// The tutorial sits in the bottom right corner (360 x 410, scaled down on small screens).
			Tutorial tutorial = Pin(Ui<Tutorial>("Tutorial", view.transform, 360f, 410f), 1f, 0f, -10f, 10f);
			// One step object per text, each with a 340x300 text and an OK button pinned to its
			// bottom centre that closes step i.
			GameObject[] steps = new GameObject[DratyTutorialTexts.Length];
			for (int i = 0; i < steps.Length; i++)
			{
				steps[i] = Ui<Image>("Step" + i, tutorial.transform).gameObject;
				Label("Text", steps[i].transform, DratyTutorialTexts[i], 340f, 300f);
				Pin(DratyButton("Close", steps[i].transform, tutorial, "CloseStep", i, "OK"), 0.5f, 0f, 0f, 10f);
			}
			Set(tutorial, "TutorialSteps", steps);
			return view;
		}

		/// <summary>A node: flags are letters M(oveable) R(emoveable) T(switchable to transformator) A(ccess point)
		/// B(ranchable) P(ower source) S(plitter of independent branches) I (requires an independent branch); with draw-line
		/// voltages it gets a world menu: draw-line options on the right, delete and switch on the left.</summary>
		static Node DratyNode(string name, Transform parent, float x, float y, Voltage voltage, int price, string description, string flags, params Voltage[] lines)
		{
			// Nodes lie in the board plane at z 0 with a 3x3x3 collider.
			Node node = Node<Node>(name, parent);
			node.transform.localPosition = new Vector3(x, y, 0f);
			node.gameObject.AddComponent<BoxCollider>().size = new Vector3(3f, 3f, 3f);
			node.Voltage = voltage;
			node.Price = price;
			node.Description = description;
			// Flags are checked by letter, in any order: "MRBS" sets Moveable, Removeable,
			// Branchable and IndependentBranchSplitter.
			node.Moveable = flags.Contains("M");
			node.Removeable = flags.Contains("R");
			node.SwitchableToTransformator = flags.Contains("T");
			node.AccessPoint = flags.Contains("A");
			node.Branchable = flags.Contains("B");
			node.PowerSource = flags.Contains("P");
			node.IndependentBranchSplitter = flags.Contains("S");
			node.RequiresIndependentBranch = flags.Contains("I");
			// A node with no line voltages gets no world menu at all.
			if (lines.Length == 0)
				return node;
			Transform menu = Node<NodeContextMenu>("Menu", node.transform).transform;
			for (int i = 0; i < lines.Length; i++)
				DratyOption<ContextOptionDrawLine>("DrawLine" + lines[i].ToString().Substring(2), menu, 5f, 3f - 6f * i).voltage = lines[i];
			// Delete sits at the top left (-5, 3) and switch at the bottom left (-5, -3),
			// mirroring the first draw-line option.
			if (node.Removeable)
				DratyOption<ContextOptionDeleteNode>("Delete", menu, -5f, 3f);
			if (node.SwitchableToTransformator)
				DratyOption<ContextOptionSwitchToTransformator>("Transformator", menu, -5f, -3f);
			return node;
		}

		static T DratyOption<T>(string name, Transform menu, float x, float y) where T : ContextOption
		{
			T option = Node<T>(name, menu);
			// The option is one unit nearer the GameDraty camera, which sits at z -100. Its
			// collider is 1 deep.
			option.transform.localPosition = new Vector3(x, y, -1f);
			option.gameObject.AddComponent<BoxCollider>().size = new Vector3(3f, 3f, 1f);
			return option;
		}

		static Line DratyLine(string name, Voltage voltage, int pricePerKm, float maxLengthKm, string description)
		{
			// The pivot is at the start, the length runs along +z (PointTo scales z): a 1 x 1 trigger box from 0 to 1.
			Line line = Node<Line>(name);
			BoxCollider box = line.gameObject.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.center = new Vector3(0f, 0f, 0.5f);
			line.Voltage = voltage;
			line.PricePerKm = pricePerKm;
			line.MaxLengthKm = maxLengthKm;
			line.Description = description;
			// The two graphics children are empty objects; the line is returned as a prefab for
			// the factory.
			line.lineGraphics = Node("Valid", line.transform);
			line.invalidLineGraphics = Node("Invalid", line.transform);
			return Prefab(line);
		}

		static GamePlan DratyPlan(string id, bool tutorial)
		{
			GamePlan plan = Node<GamePlan>(id);
			BoxCollider board = plan.gameObject.AddComponent<BoxCollider>();
			// The board collider is 192x120, set 2 units behind the nodes. With unitToKm 0.2, ten
			// units are 2 km.
			board.size = new Vector3(192f, 120f, 1f);
			board.center = new Vector3(0f, 0f, 2f);
			plan.GamePlanId = id;
			plan.unitToKm = 0.2f;
			Set(plan, "tutorial", tutorial);
			Set(plan, "minCameraDistance", 20f);
			// Every board starts with a 110 kV source at (-80, -5), which is screen (160, 550) at
			// full zoom-out.
			DratyNode("Source", plan.transform, -80f, -5f, Voltage.kV110, 0, "Zdroj 110 kV", "BP", Voltage.kV110);
			return plan;
		}

		static T DratyBox<T>(string name, Transform parent, float x, float y, float width, float height) where T : Component
		{
			T thing = Node<T>(name, parent);
			thing.transform.localPosition = new Vector3(x, y, 0f);
			// Buildings and obstacles are boxes 4 units deep around the board plane.
			thing.gameObject.AddComponent<BoxCollider>().size = new Vector3(width, height, 4f);
			return thing;
		}

		[Scene("GameDraty")]
		static void GameDratyScene()
		{
			Camera camera = Node<Camera>("GameDratyCamera");
			// Tagging it MainCamera lets Camera.main find it. Orthographic, it looks along +z at
			// the board from z -100.
			camera.tag = "MainCamera";
			camera.orthographic = true;
			camera.transform.position = new Vector3(0f, 0f, -100f);
			camera.gameObject.AddComponent<GameDratyCamera>();

			PrefabFactory factory = Node<PrefabFactory>("PrefabFactory");
			// The 0.4 kV end node lists no voltages, so it has no menu. The other ends draw their
			// own voltage, and both transformers offer both sides.
			factory.Node04kV = Prefab(DratyNode("Node04kV", null, 0f, 0f, Voltage.kV04, 500, "Konec vedení 0,4 kV", "MRT"));
			factory.Node22kV = Prefab(DratyNode("Node22kV", null, 0f, 0f, Voltage.kV22, 2000, "Konec vedení 22 kV", "MRT", Voltage.kV22));
			factory.Node110kV = Prefab(DratyNode("Node110kV", null, 0f, 0f, Voltage.kV110, 5000, "Konec vedení 110 kV", "MRT", Voltage.kV110));
			factory.NodeTransformator22to04kV = Prefab(DratyNode("Transformator22to04kV", null, 0f, 0f, Voltage.kV04to22, 20000,
				"Transformátor 22/0,4 kV", "MRB", Voltage.kV04, Voltage.kV22));
			factory.NodeTransformator110to22kV = Prefab(DratyNode("Transformator110to22kV", null, 0f, 0f, Voltage.kV22to110, 100000,
				"Transformátor 110/22 kV", "MRBS", Voltage.kV22, Voltage.kV110));
			// Maximum lengths of 3, 15 and 30 km are 15, 75 and 150 units at 0.2 km per unit.
			factory.Line04kV = DratyLine("Line04kV", Voltage.kV04, 1000, 3f, "Vedení 0,4 kV");
			factory.Line22kV = DratyLine("Line22kV", Voltage.kV22, 5000, 15f, "Vedení 22 kV");
			factory.Line110kV = DratyLine("Line110kV", Voltage.kV110, 20000, 30f, "Vedení 110 kV");

			// level1 (tutorial): a factory at 22 kV and a house at 0.4 kV behind a river.
			Transform plan = DratyPlan("level1", true).transform;
			// The factory at (30, 25) shows at screen (1260, 850), and the house at (40, -40) at
			// (1360, 200).
			DratyNode("Factory", plan, 30f, 25f, Voltage.kV22, 0, "Továrna 22 kV", "A");
			DratyNode("House", plan, 40f, -40f, Voltage.kV04, 0, "Dům 0,4 kV", "A");
			InfoPanelData building = DratyBox<InfoPanelData>("FactoryBuilding", plan, 40f, 33f, 10f, 6f);
			building.Label = "Továrna";
			building.Text = "Továrna odebírá elektřinu ze sítě 22 kV.";
			building.Voltage = Voltage.kV22;
			// The river is 4x40 at (-45, 20), covering y 0 to 40, and is tagged as an obstacle
			// that lines must not cross.
			DratyBox<Transform>("River", plan, -45f, 20f, 4f, 40f).tag = "LineObstacle";

			// level2: a hospital that needs two independent branches.
			plan = DratyPlan("level2", false).transform;
			// "AI" marks an access point that requires an independent branch, the kind the 110/22
			// kV transformer's S flag splits.
			DratyNode("Hospital", plan, 40f, -5f, Voltage.kV22, 0, "Nemocnice 22 kV", "AI");

			// level3: a works at 110 kV and two houses that can pass 0.4 kV on.
			plan = DratyPlan("level3", false).transform;
			DratyNode("Works", plan, 60f, 25f, Voltage.kV110, 0, "Závod 110 kV", "A");
			// The houses are 5 units apart, which is 1 km, within the 3 km a 0.4 kV line allows.
			// Both are branchable and offer 0.4 kV lines.
			DratyNode("House1", plan, 20f, -35f, Voltage.kV04, 0, "Dům 0,4 kV", "AB", Voltage.kV04);
			DratyNode("House2", plan, 23f, -39f, Voltage.kV04, 0, "Dům 0,4 kV", "AB", Voltage.kV04);
		}

		[Scene("GameDratyDevel")]
		static void GameDratyDevelScene()
		{
			Node<EventSystem>("EventSystem");
			// The canvas object is created with a RectTransform, and the view is built under it.
			Canvas canvas = Node("Canvas", null, typeof(RectTransform)).AddComponent<Canvas>();
			GameDratyDevel devel = Node<GameDratyDevel>("GameDratyDevel");
			Set(devel, "gameDraty", DratyView(canvas.transform));
			Set(devel, "canvas", canvas);
		}
	}
}
