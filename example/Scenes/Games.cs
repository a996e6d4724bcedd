// The six mini-games: their GameView prefabs (named like their scenes, hosted by GameScreen's GameContainer) and
// their scenes with the 3D objects that the games find.
using Game;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityTools.UI;
using static Example.SceneKit;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// Six part names. GameCerpadloPrefab makes a placeholder sprite, a drop target and a
		/// hidden image for each, index-aligned in this order.
		/// </summary>
		static readonly string[] MiniPumpParts = { "00_Rotor", "01_AxialniLozisko", "02_Ucpavky", "03_UlozeniCerpadla", "04_StatorElektromotor", "05_TelesoCerpadla" };

		/// <summary>The game's root, named like its scene, with the Start and OK buttons and the instructions panel.</summary>
		static T MiniView<T>(string name, out Transform root) where T : GameView
		{
			// Full-HD sized and without a parent. root is the same transform as the returned
			// component.
			T game = Ui<T>(name, null, 1920f, 1080f);
			root = game.transform;
			return game;
		}

		static void MiniCommon(GameView game, UnityAction start, UnityAction ok)
		{
			// Start and OK share the position (0, -400). The instructions panel is 1000x500 at the
			// centre.
			Set(game, "startButton", MiniAt(Button("StartButton", game.transform, start, "Start"), 0f, -400f));
			Set(game, "okButton", MiniAt(Button("OkButton", game.transform, ok, "OK"), 0f, -400f));
			Set(game, "instructionsPanel", MiniPanel("Instructions", game.transform, 0f, 0f, 1000f, 500f));
		}

		static GameObject MiniAt(Component ui, float x, float y)
		{
			((RectTransform)ui.transform).anchoredPosition = new Vector2(x, y);
			return ui.gameObject;
		}

		static GameObject MiniPanel(string name, Transform parent, float x = 0f, float y = 0f, float width = 0f, float height = 0f)
		{
			// Width and height default to 0 for panels used only as containers.
			return MiniAt(Ui(name, parent, width, height), x, y);
		}

		static T MiniProgress<T>(Transform root, params string[] fields) where T : Component
		{
			// An 800x300 panel at y 350. Field names ending in "lider" get a 600x30 Slider, the
			// rest a Label: "text", "progressText", "slider" gives two labels and one slider.
			T panel = Ui<T>("ProgressPanel", root, 800f, 300f);
			MiniAt(panel, 0f, 350f);
			foreach (string field in fields)
				Set(panel, field, field.EndsWith("lider") ? (object)Ui<Slider>(field, panel.transform, 600f, 30f) : Label(field, panel.transform));
			return panel;
		}

		[GameViewPrefab]
		static GameView GameCerpadloPrefab()
		{
			Transform root;
			GameCerpadlo game = MiniView<GameCerpadlo>("GameCerpadlo", out root);
			MiniCommon(game, game.StartButtonHandler, game.OkButtonHandler);
			Set(game, "topPanel", MiniPanel("TopPanel", root, 0f, 490f, 1920f, 100f));
			Set(game, "finishPanel", MiniPanel("FinishPanel", root, 0f, 0f, 800f, 400f));
			GameObject cerpadlo = MiniPanel("Cerpadlo", root);
			Set(game, "cerpadlo", cerpadlo);
			Transform targetsParent = MiniPanel("Targets", cerpadlo.transform).transform;
			Transform partsParent = MiniPanel("Parts", cerpadlo.transform).transform;
			Sprite[] sprites = new Sprite[MiniPumpParts.Length];
			DragAndDropTarget[] targets = new DragAndDropTarget[MiniPumpParts.Length];
			GameObject[] objects = new GameObject[MiniPumpParts.Length];
			// Targets and images share positions at x -400 and y 375 - 150i: 375, 225, 75, -75,
			// -225, -375. Each image starts hidden.
			for (int i = 0; i < MiniPumpParts.Length; i++)
			{
				sprites[i] = Sprite.Placeholder(MiniPumpParts[i], 256, 256);
				targets[i] = Ui<DragAndDropTarget>(MiniPumpParts[i], targetsParent, 300f, 140f);
				MiniAt(targets[i], -400f, 375f - 150f * i);
				Image image = Ui<Image>(MiniPumpParts[i], partsParent, 300f, 140f);
				image.sprite = sprites[i];
				objects[i] = MiniAt(image, -400f, 375f - 150f * i);
				objects[i].SetActive(false);
			}
			// The draggable part sits at (500, 0). It gets the sprite, target and object arrays,
			// which share one index per part.
			Image partImage = Ui<Image>("DraggablePart", cerpadlo.transform, 300f, 300f);
			MiniAt(partImage, 500f, 0f);
			partImage.gameObject.AddComponent<DragAndDropObject>();
			DraggablePart part = partImage.gameObject.AddComponent<DraggablePart>();
			Set(part, "partSprites", sprites);
			Set(part, "partImage", Ui<Image>("PartImage", part.transform, 300f, 300f));
			Set(part, "targets", targets);
			Set(part, "objects", objects);
			return Prefab(game);
		}

		[GameViewPrefab]
		static GameView GameGeneratorPrefab()
		{
			Transform root;
			GameGenerator game = MiniView<GameGenerator>("GameGenerator", out root);
			MiniCommon(game, game.StartButtonHandler, game.OkButtonHandler);
			Set(game, "progressPanel", MiniProgress<GeneratorProgressPanel>(root, "text", "progressText", "slider"));
			// A 600x600 panel with a 400x100 magnet and three 200x200 images named by colour.
			GeneratorPanel panel = Ui<GeneratorPanel>("GeneratorPanel", root, 600f, 600f);
			Set(panel, "magnet", Ui("Magnet", panel.transform, 400f, 100f));
			foreach (string colour in new[] { "blue", "green", "red" })
				Set(panel, colour, Ui<Image>(colour, panel.transform, 200f, 200f));
			Set(game, "generatorPanel", panel);
			return Prefab(game);
		}

		[GameViewPrefab]
		static GameView GameKontejnmentPrefab()
		{
			Transform root;
			GameKontejnment game = MiniView<GameKontejnment>("GameKontejnment", out root);
			// MicInput sits on the view's root, as in GameTurbina and GameVitr.
			root.gameObject.AddComponent<MicInput>();
			MiniCommon(game, game.StartButtonHandler, game.OkButtonHandler);
			// The Continue button shares Start and OK's position at (0, -400).
			Set(game, "continueButton", MiniAt(Button("ContinueButton", root, game.ContinueButtonHandler, "Pokračovat"), 0f, -400f));
			Set(game, "finishPanel1", MiniPanel("FinishPanel1", root, 0f, 0f, 800f, 400f));
			Set(game, "finishPanel2", MiniPanel("FinishPanel2", root, 0f, 0f, 800f, 400f));
			Set(game, "progressPanel", MiniProgress<KontejnmentProgressPanel>(root, "title", "text1", "text2", "slider", "progressText"));
			return Prefab(game);
		}

		[GameViewPrefab]
		static GameView GameSluncePrefab()
		{
			Transform root;
			GameSlunce game = MiniView<GameSlunce>("GameSlunce", out root);
			MiniCommon(game, game.StartButtonHandler, game.OkButtonHandler);
			Set(game, "endPanel", MiniPanel("EndPanel", root, 0f, 0f, 800f, 400f));
			Set(game, "arrowsPanel", MiniPanel("ArrowsPanel", root));
			Set(game, "slunceProgressPanel", MiniProgress<SlunceProgressPanel>(root, "powerSlider", "powerText"));
			return Prefab(game);
		}

		[GameViewPrefab]
		static GameView GameTurbinaPrefab()
		{
			Transform root;
			GameTurbina game = MiniView<GameTurbina>("GameTurbina", out root);
			root.gameObject.AddComponent<MicInput>();
			MiniCommon(game, game.StartButtonHandler, game.OkButtonHandler);
			Set(game, "progressPanel", MiniProgress<TurbinaProgressPanel>(root, "title", "text", "progressText", "slider"));
			return Prefab(game);
		}

		[GameViewPrefab]
		static GameView GameVitrPrefab()
		{
			Transform root;
			GameVitr game = MiniView<GameVitr>("GameVitr", out root);
			root.gameObject.AddComponent<MicInput>();
			MiniCommon(game, game.StartButtonHandler, game.OkButtonHandler);
			Set(game, "endPanel", MiniPanel("EndPanel", root, 0f, 0f, 800f, 400f));
			Set(game, "vitrProgressPanel", MiniProgress<VitrProgressPanel>(root, "windSlider", "windText", "powerSlider", "powerText"));
			return Prefab(game);
		}

		/// <summary>
		/// This scene and GameGenerator's create no objects.
		/// </summary>
		[Scene("GameCerpadlo")]
		static void GameCerpadloScene()
		{
		}

		[Scene("GameGenerator")]
		static void GameGeneratorScene()
		{
		}

		[Scene("GameKontejnment")]
		static void GameKontejnmentScene()
		{
			Transform kontejnment = Node("Kontejnment").transform;
			KontejnmentCamera camera = Node<KontejnmentCamera>("KontejnmentCamera");
			// The camera is placed at (0, 10, -30) and turned toward the Kontejnment object, which
			// is also its target.
			camera.transform.position = new Vector3(0f, 10f, -30f);
			camera.transform.LookAt(kontejnment.position);
			camera.target = kontejnment;
		}

		[Scene("GameSlunce")]
		static void GameSlunceScene()
		{
			SolarPanel panel = Node<SolarPanel>("SolarPanel");
			// Sloup is a child of the panel and Vrsek a child of Sloup.
			Transform sloup = Node("Sloup", panel.transform).transform;
			Set(panel, "sloup", sloup);
			Set(panel, "vrsek", Node("Vrsek", sloup).transform);
		}

		[Scene("GameTurbina")]
		static void GameTurbinaScene()
		{
			TurbinaGameAnimation turbina = Node<TurbinaGameAnimation>("Turbina");
			GameObject para = Node("Para", turbina.transform);
			// The steam object starts inactive.
			para.SetActive(false);
			Set(turbina, "para", para);
			Set(turbina, "animator", turbina.gameObject.AddComponent<Animator>());
		}

		[Scene("GameVitr")]
		static void GameVitrScene()
		{
			WindTurbine turbine = Node<WindTurbine>("WindTurbine");
			Transform head = Node("Head", turbine.transform).transform;
			Set(turbine, "head", head);
			Set(turbine, "propeller", Node("Propeller", head).transform);
			ParticleSystem particles = Node<ParticleSystem>("WindParticles", turbine.transform);
			// playOnAwake is off, so the particles do not start when the scene is built.
			particles.playOnAwake = false;
			Set(turbine, "windParticles", particles.gameObject.AddComponent<WindParticles>());
		}
	}
}
