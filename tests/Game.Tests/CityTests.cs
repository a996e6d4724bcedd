/*
 * Tests the 3D city scene through AppRun input commands (click, drag, scroll, pinch, twist, mouse)
 * and simulated waits. Camera results are read from Camera.main and its RotationalCameraControl.
 * Each test starts its own run, and positions are compared with Near, which allows 0.05 world
 * units unless told otherwise. Labels are found by their panel text and camera setups by the
 * GameObject name "Setup " plus the title, so those names must match the scene.
 */
using System;
using System.Linq;
using Game.Pylons;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The 3D city (scene MainMenu): location labels, camera flights, orbit and pan cameras, power lines.</summary>
	public class CityTests
	{
		static Transform Cam
		{
			get { return Camera.main.transform; }
		}

		static LocationPointLabel Label(string title)
		{
			// First throws when no label shows that title, so a missing label fails the test at
			// the lookup.
			return UnityEngine.Object.FindObjectsOfType<LocationPointLabel>().First(l => l.labelPanel.text.text == title);
		}

		static CameraSetup Setup(string title)
		{
			return GameObject.Find("Setup " + title).GetComponent<CameraSetup>();
		}

		static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
		{
			// Compares the length of the difference vector, not each axis, so the error may be
			// split across axes.
			Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + ", was " + actual);
		}

		[Fact]
		public void LabelsFollowTheCameraAndHideBehindBuildingsOrByFilter()
		{
			AppRun.Start();
			string shown = AppRun.Do("wait 3", "print LocationPoints");
			foreach (string title in new[] { "Čerpadlo", "Generátor", "Kontejnment", "Slunce", "Turbína", "Vítr", "Dráty", "Domácnost", "Elektrárna", "Mapa" })
				Assert.Contains("Text \"" + title + "\"", shown);
			Assert.DoesNotContain("Rozhledna", shown);
			// Each label kind gets its own colour: game, navigation or content.
			Assert.Equal(LocationPointColors.GamePanel, Label("Čerpadlo").panelImage.color);
			Assert.Equal(LocationPointColors.NavigationPanel, Label("Mapa").panelImage.color);
			Assert.Equal(LocationPointColors.ContentPanel, Label("Domácnost").panelImage.color);
			// A label sits at its point's viewport position scaled to 1920x1080; for example,
			// viewport (0.5, 0.25) gives an anchored position of (960, 270), within half a pixel.
			Vector3 viewport = Camera.main.WorldToViewportPoint(Setup("Vítr").GetComponentInChildren<LocationPoint>().transform.position);
			Near(new Vector3(viewport.x * 1920f, viewport.y * 1080f), Label("Vítr").RectTransform.anchoredPosition, 0.5f);

			// Hiding the Energetika caption in the filter hides the Elektrárna label after a
			// frame, and showing the caption brings it back.
			FilterPanel.HideCaption("Energetika");
			Assert.DoesNotContain("Elektrárna", AppRun.Do("wait 1", "print LocationPoints"));
			FilterPanel.ShowCaption("Energetika");
			Assert.Contains("Elektrárna", AppRun.Do("wait 1", "print LocationPoints"));

			// Half way round the tower no longer hides the lookout; its label shows the description only.
			Assert.Contains("Rozhledna", AppRun.Do("drag 1800 60 1512 60 1", "wait 1", "print LocationPoints"));
			// The drag above covers 1800 to 1512, which is 288 px: twice the 144 px that turns the
			// orbit 90° in the orbit test, hence half way round. Clicking the lookout shows its
			// description while the title stays at the city's "Město".
			Assert.Contains("\"Rozhledna stojí za věží.\"", AppRun.Do("click Rozhledna", "wait 1.5", "print BottomInfoPanel"));
			Assert.Contains("\"Město\"", AppRun.Do("print TitleText"));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void LabelClicksFlyToTheSetupStartGamesAndDetailScenesAndBackFliesHome()
		{
			AppRun.Start();
			AppRun.Do("wait 3");
			Vector3 home = Cam.position;
			// Half a second after the click the camera is still in flight, away from both home and
			// the setup's camera position. A second later it has arrived and the content ID is
			// printed.
			Assert.Contains("\"Elektrárna\"", AppRun.Do("click Elektrárna", "wait 0.5", "print TitleText"));
			Assert.True(Vector3.Distance(home, Cam.position) > 1f && Vector3.Distance(Cam.position, Setup("Elektrárna").cameraPosition.position) > 1f);
			Assert.Contains("Content ID: Elektrarna", AppRun.Do("wait 1"));
			Near(Setup("Elektrárna").cameraPosition.position, Cam.position);
			Assert.Contains("\"Město\"", AppRun.Do("click BackButton", "wait 1.5", "print TitleText"));
			Near(home, Cam.position);

			// Zooming out past the limit goes home too.
			AppRun.Do("click Elektrárna", "wait 1.5");
			Assert.Contains("\"Město\"", AppRun.Do("scroll -30", "wait 1.5", "print TitleText"));
			Near(home, Cam.position);

			// A game label opens that game's screen. A content label's detail button loads a scene
			// with a House in it.
			Assert.Contains("GameCerpadlo", AppRun.Do("click Čerpadlo", "wait 2", "print ScreenManager"));
			Assert.Contains("\"Město\"", AppRun.Do("click BackButton", "wait 2", "print TitleText"));
			Assert.Contains("\"Domácnost\"", AppRun.Do("wait 2", "click Domácnost", "wait 2", "click DetailButton", "wait 2", "print TitleText"));
			Assert.NotNull(GameObject.Find("House"));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void OrbitCameraKeepsItsAngleAndDistanceLimits()
		{
			AppRun.Start("--scene", "MainMenu");
			AppRun.Do("wait 2");
			RotationalCameraControl orbit = Cam.GetComponent<RotationalCameraControl>();
			// The drags are far longer than the rotation range and not in proportion to their
			// pixels, so they show the clamped ends. The vertical angle stays between v−10 and
			// v+40, and the target's y moves between −5 and 5 with it. A 144 px sideways drag
			// turns the camera 90°.
			float v = orbit.VerticalRotation, h = orbit.HorizontalRotation, d = orbit.Distance;
			AppRun.Do("drag 960 100 960 700 1", "wait 1");
			Assert.Equal(v - 10f, orbit.VerticalRotation, 2);
			Assert.Equal(v - 10f, Cam.eulerAngles.x, 1);
			Assert.Equal(-5f, orbit.Target.y, 1);
			AppRun.Do("drag 960 1000 960 100 1", "drag 100 60 244 60 1", "wait 1");
			Assert.Equal(v + 40f, orbit.VerticalRotation, 2);
			Assert.Equal(5f, orbit.Target.y, 1);
			Assert.Equal(h + 90f, orbit.HorizontalRotation, 2);
			Assert.Equal(h + 90f, Cam.eulerAngles.y, 1);
			// Scroll 30 brings the camera 30 closer, and the camera stays at the target minus
			// forward times distance. Scroll −30 then stops at d+20, not d, so d+20 is the far
			// limit. A pinch ends inside the range.
			AppRun.Do("scroll 30", "wait 1");
			Assert.Equal(d - 30f, orbit.Distance, 1);
			Near(orbit.Target - Cam.forward * orbit.Distance, Cam.position);
			AppRun.Do("scroll -30", "wait 1");
			Assert.Equal(d + 20f, orbit.Distance, 1);
			AppRun.Do("pinch 960 540 200", "wait 1");
			Assert.InRange(orbit.Distance, d - 30f, d + 19f);
			// 350° down is -10°; an angle is taken into limits given below zero or up to 360 by a whole turn.
			orbit.Init(orbit.targetPosition, Cam.position, 0f, 0f, 350f, 330f, d);
			Assert.Equal(-10f, orbit.VerticalRotation);
			// The horizontal 330° is the same angle as −30°, which lies within −90..−10, so −30 is
			// kept.
			orbit.HorizontalAngleLimit = new Limit(-90f, -10f);
			Assert.Equal(-30f, orbit.HorizontalRotation, 2);
			orbit.Init(orbit.targetPosition, Cam.position, 0f, 0f, 20f, -10f, d);
			// Likewise −10° is 350° after a whole turn, which lies within 300..360.
			orbit.HorizontalAngleLimit = new Limit(300f, 360f);
			Assert.Equal(350f, orbit.HorizontalRotation, 2);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void PanCameraMovesWithinTheBoxRotatesTwistsAndZooms()
		{
			AppRun.Start("--scene", "MainMenu");
			// Clicking Mapa switches to the pan camera and disables the orbit control. The pan
			// target starts at (−5, 0, −5).
			AppRun.Do("wait 2", "click Mapa", "wait 1.5");
			Transform target = GameObject.Find("PanTarget").transform;
			Assert.False(Cam.GetComponent<RotationalCameraControl>().enabled);
			Near(new Vector3(-5f, 0f, -5f), target.position);
			// A drag to the screen corner goes past the box, so the target stops at (−50, 0, 40).
			AppRun.Do("mouse down 960 540", "mouse move 1900 40", "wait 1", "mouse up 1900 40");
			Near(new Vector3(-50f, 0f, 40f), target.position);

			// A right-button drag tilts the camera to 5° and turns it to 60°. A 30° twist then
			// adds 30, giving 90.
			AppRun.Do("mouse down 960 540 right", "mouse move 1056 1000 right", "wait 1", "mouse up 1056 1000 right");
			Assert.Equal(5f, Cam.eulerAngles.x, 1);
			Assert.Equal(60f, Cam.eulerAngles.y, 1);
			AppRun.Do("twist 960 540 30", "wait 1");
			Assert.Equal(90f, Cam.eulerAngles.y, 1);

			// Both scrolls go past the zoom range, leaving the camera 100 and then 5 from the
			// target.
			AppRun.Do("scroll -50", "wait 1");
			Assert.Equal(100f, Vector3.Distance(Cam.position, target.position), 1);
			AppRun.Do("scroll 200", "wait 1");
			Assert.Equal(5f, Vector3.Distance(Cam.position, target.position), 1);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void PowerLinesHangBetweenMatchingLinkPoints()
		{
			AppRun.Start("--scene", "MainMenu");
			AppRun.Do("wait 0.5");
			// Maps each line end back to the Link_ transform within 1 mm, so every end must sit
			// exactly on a link point.
			Transform[] links = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith("Link_")).ToArray();
			Func<Vector3, string> at = p => links.First(t => (t.position - p).magnitude < 0.001f).name;
			LineRenderer[] lines = GameObject.Find("PylonNetwork").GetComponentsInChildren<LineRenderer>();
			// Each entry reads start link, end link and point count, in the order the
			// LineRenderers come under PylonNetwork.
			string[] pairs = lines.Select(l => at(l.GetPosition(0)) + ">" + at(l.GetPosition(l.positionCount - 1)) + " " + l.positionCount).ToArray();
			Assert.Equal(new[] { "Link_L1>Link_L1 31", "Link_R1>Link_R1 31", "Link_Zem1>Link_Zem1 31", "Link_L1>Link_L1 31", "Link_R1>Link_R1 31",
				"Link_Zem1>Link_Zem1 31", "Link_L1x>Link_L1x 31", "Link_R2>Link_R2a 31", "Link_3>Link_3in 31",
				"Link_bridge_L1a>Link_bridge_L1b 21", "Link_bridge_L1b>Link_bridge_L1c 21" }, pairs);
			// A 15 m span sags by 0.9 of its length at the bottom control point: the curve's middle is 5.06 m below the ends.
			Assert.Equal(10f - 5.06f, lines[0].GetPosition(15).y, 1);
			// Index 15 is the middle of the 31 points (0 to 30), the lowest point of the first
			// line's sag.
			Assert.Equal(-34.5f, lines[0].GetPosition(15).x, 1);
			Assert.Equal(0.05f, lines[0].startWidth);
			Assert.Empty(Engine.Errors);
		}
	}
}
