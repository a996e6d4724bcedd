// The MainMenu scene: the 3D city (made up, small). A camera with the three camera controls, a camera setup and a
// location point for each place (the games, a detail scene, a content id, the pan camera, a description only), the
// label manager with its canvas and label template, buildings on layer "Collider Model" with mesh renderers, a sun light,
// a terrain, the pan limits box and two pylon groups with a power-line renderer prefab.
using Game;
using Game.Pylons;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityTools.UI;
using static Example.SceneKit;

namespace Example
{
	public static partial class Scenes
	{
		[Scene("MainMenu")]
		static void MainMenu()
		{
			LayerMask.SetLayerName(8, "Collider Model");
			Transform city = Node("City").transform;
			CameraSetup main = Setup(city, "Město", new Vector3(0f, 0f, 10f), new Vector3(0f, 45f, -55f));
			main.contentId = "MainMenu";
			main.zoomIn = 30f;
			main.zoomOut = 20f;
			main.degreesUp = 40f;
			main.targetMoveUpLimit = main.targetMoveDownLimit = 5f;
			string[] games = { "GameCerpadlo", "Čerpadlo", "GameGenerator", "Generátor", "GameKontejnment", "Kontejnment",
				"GameSlunce", "Slunce", "GameTurbina", "Turbína", "GameVitr", "Vítr", "GameDraty", "Dráty" };
			for (int i = 0; i < games.Length; i += 2)
			{
				float angle = Mathf.PI * i / 12f;
				Place(city, games[i + 1], new Vector3(-36f * Mathf.Cos(angle), 3f, 32f * Mathf.Sin(angle))).gameName = games[i];
			}
			Place(city, "Domácnost", new Vector3(-15f, 3f, -10f)).detailSceneName = "Domacnost";
			CameraSetup plant = Place(city, "Elektrárna", new Vector3(15f, 3f, -10f));
			plant.contentId = "Elektrarna";
			plant.degreesLeft = plant.degreesRight = 45f;
			plant.GetComponentInChildren<LocationPoint>().filterCaption = "Energetika";
			plant.GetComponentInChildren<LocationPoint>().excludeColliders = new[] { Building(plant.transform, new Vector3(15f, 4f, -10f), new Vector3(10f, 8f, 10f)) };
			CameraSetup map = Place(city, "Mapa", new Vector3(-5f, 3f, -5f));
			map.useMoveCamera = true;
			map.cameraPosition.position = new Vector3(-5f, 40f, -20f);
			CameraSetup tower = Place(city, "Rozhledna", new Vector3(0f, 3f, 20f));
			tower.showDescriptionOnly = true;
			tower.description = "Rozhledna stojí za věží.";
			Building(city, new Vector3(0f, 6f, 5f), new Vector3(6f, 12f, 6f));
			Node<Light>("Sun");
			Node<Terrain>("Terrain");
			Node("PanLimits", null, typeof(BoxCollider), typeof(MoveCameraControlLimits)).transform.localScale = new Vector3(100f, 1f, 80f);
			Node<FilterObject>("Trafostanice", plant.transform).caption = "Energetika";
			Node<FilterObject>("Stožár", city).caption = "Vedení";
			Node<FilterConfig>("FilterConfig").options.Add(new FilterConfig.FilterConfigOption("Vedení", false));
			Labels();
			Pylons();
			Set(CityCamera(main).gameObject.AddComponent<MoveCameraControl>(), "target", Node("PanTarget").transform);
		}

		/// <summary>The detail scene of the household: its camera and main camera setup only.</summary>
		[Scene("Domacnost")]
		static void Domacnost()
		{
			CityCamera(Setup(Node("House").transform, "Domácnost", Vector3.zero, new Vector3(0f, 6f, -10f)));
		}

		/// <summary>The main camera with the orbit camera and the scene camera control.</summary>
		static Camera CityCamera(CameraSetup main)
		{
			Camera camera = Node<Camera>("Main Camera");
			camera.tag = "MainCamera";
			camera.gameObject.AddComponent<RotationalCameraControl>();
			camera.gameObject.AddComponent<SceneCameraControl>().mainCameraSetup = main;
			return camera;
		}

		/// <summary>A camera setup with its target and camera position.</summary>
		static CameraSetup Setup(Transform parent, string title, Vector3 target, Vector3 position)
		{
			CameraSetup setup = Node<CameraSetup>("Setup " + title, parent);
			setup.title = title;
			setup.cameraTarget = Node("Target", setup.transform).transform;
			setup.cameraTarget.position = target;
			setup.cameraPosition = Node("Position", setup.transform).transform;
			setup.cameraPosition.position = position;
			return setup;
		}

		/// <summary>A place: its location point 3 m above the setup's target, the camera 8 m above and 12 m before the target.</summary>
		static CameraSetup Place(Transform parent, string title, Vector3 point)
		{
			CameraSetup setup = Setup(parent, title, point - new Vector3(0f, 3f, 0f), point + new Vector3(0f, 5f, -12f));
			LocationPoint location = Node<LocationPoint>("Point", setup.transform);
			location.transform.position = point;
			location.title = title;
			location.cameraSetup = setup;
			return setup;
		}

		/// <summary>A building's collider on layer "Collider Model" (it hides the labels behind it) and its mesh renderer with a material.</summary>
		static Collider Building(Transform parent, Vector3 centre, Vector3 size)
		{
			Transform building = Node("Building", parent, typeof(BoxCollider), typeof(MeshRenderer)).transform;
			building.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = "Concrete" };
			building.gameObject.layer = LayerMask.NameToLayer("Collider Model");
			building.position = centre;
			building.localScale = size;
			return building.GetComponent<Collider>();
		}

		/// <summary>The label manager: its canvas and the label template (line, anchor, panel with the title).</summary>
		static void Labels()
		{
			LocationPointsManager manager = Node<LocationPointsManager>("LocationPoints");
			manager.standaloneEventSystemPrefab = Prefab(Node("EventSystem", null, typeof(EventSystem)));
			Canvas canvas = Ui<Canvas>("Canvas", manager.transform);
			canvas.gameObject.AddComponent<DpiCanvasScaler>();
			RectTransform root = Ui("LocationPointLabel", canvas.transform, 1f, 1f);
			root.anchorMin = root.anchorMax = Vector2.zero;
			root.gameObject.AddComponent<CanvasGroup>();
			LocationPointLabel label = root.gameObject.AddComponent<LocationPointLabel>();
			label.lineImage = Ui<Image>("Line", root, 4f, 0f);
			label.lineRt = label.lineImage.rectTransform;
			label.anchorImage = Ui<Image>("Anchor", root, 12f, 12f);
			Button panel = Button("Panel", root, label.ClickedHandler, "", 100f, 40f);
			label.panelImage = panel.GetComponent<Image>();
			label.labelPanelRt = panel.GetComponent<RectTransform>();
			label.labelPanel = panel.gameObject.AddComponent<LocationPointLabelPanel>();
			label.labelPanel.text = panel.GetComponentInChildren<Text>();
			label.labelPanel.text.gameObject.AddComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
		}

		/// <summary>Two pylon groups: three pylons with straight links, two with the other end-name forms and a bridge.</summary>
		static void Pylons()
		{
			LineRenderer line = Node<LineRenderer>("ConnectionRenderer");
			PylonNetwork network = Node<PylonNetwork>("PylonNetwork");
			Set(network, "connectionRendererPrefab", Prefab(Set(line.gameObject.AddComponent<ConnectionRenderer>(), "lineRenderer", line)));
			Transform group = Node<PylonGroup>("Vedení 1").transform;
			for (int i = 0; i < 3; i++)
				Pylon(group, -40f + 15f * i, "Link_L1", "Link_R1", "Link_Zem1");
			group = Node<PylonGroup>("Vedení 2").transform;
			Pylon(group, 10f, "Link_L1x", "Link_R2", "Link_3", "Link_R5", "Link_Lq", "LOD1/Link_L4");
			Pylon(group, 25f, "Link_L1x", "Link_R2a", "Link_3in", "Link_L4", "Link_bridge_L1a", "Link_bridge_L1b", "Link_bridge_L1c");
		}

		/// <summary>A pylon at x (z = 45) with link points 10 m up, spread along x (a name "A/B" puts B under A).</summary>
		static void Pylon(Transform group, float x, params string[] links)
		{
			Transform pylon = Node<Pylon>("Pylon", group).transform;
			pylon.position = new Vector3(x, 0f, 45f);
			for (int i = 0; i < links.Length; i++)
			{
				Transform parent = pylon;
				foreach (string name in links[i].Split('/'))
					parent = parent.Find(name) ?? Node(name, parent).transform;
				parent.localPosition = new Vector3(i - 2f, 10f, 0f);
			}
		}
	}
}
