/*
 * Drives the Draty game through the AppRun harness with scripted clicks, drags, pinches and
 * scrolls, then checks the on-screen texts, found objects, the camera and the saved score file for
 * prices, connected-point counts, tutorial steps and menus. Run, Text and Shown wrap the harness,
 * and Level starts the developer scene and opens a level. Spawn, Connect and Fed skip the mouse
 * and build networks through the game's own objects. This lets the voltage, line-length and
 * hospital rules be checked at exact world positions. Most tests end by asserting that the engine
 * logged no errors.
 */
using System;
using System.IO;
using Game.Draty;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The Draty power-network game (jobs D1-D16) and the rules under it. On a 1920x1080 screen the board shows
	/// world (x, y) at screen (960 + 10x, 600 + 10y) (see example/Scenes/Draty.cs).</summary>
	public class DratyTests
	{
		/// <summary>
		/// Runs harness commands in order and returns their printed output, with non-breaking
		/// spaces turned into plain ones so that expected texts such as "205 000" can be written
		/// with ordinary spaces.
		/// </summary>
		static string Run(params string[] commands)
		{
			return AppRun.Do(commands).Replace('\u00a0', ' ');
		}

		/// <summary>
		/// Reads a UI Text by hierarchy path. GameObject.Find returns null for a missing or
		/// inactive object, so this throws rather than returning a value in that case.
		/// </summary>
		static string Text(string path)
		{
			return GameObject.Find(path).GetComponent<Text>().text.Replace('\u00a0', ' ');
		}

		static bool Shown(string path)
		{
			// GameObject.Find only finds active objects, so a hidden panel counts as not shown.
			return GameObject.Find(path) != null;
		}

		/// <summary>The developer harness (D16): it loads the world scene additively and starts the game; then a level.</summary>
		static void Level(int level)
		{
			AppRun.Start("--scene", "GameDratyDevel");
			// The level's button must be listed in the menu before it is clicked; the 0.2 s wait
			// after the click lets the level come up.
			Assert.Contains("Level" + level, Run("wait 1", "print DratyMenu"));
			Run("click Level" + level, "wait 0.2");
		}

		[Fact]
		public void TutorialLevelIsBuiltStepByStepAndTheScoreIsSaved()
		{
			Level(1);
			// Each check below reads the price, counter or tutorial step reached after one player
			// action. Screen points map to world by the board formula above: for example, 210 580
			// is world (-75, -2).
			Assert.Equal("0/2", Text("ConnectedAccessPoints"));
			Assert.True(Shown("Tutorial/Step0"));
			// The first line costs 200 000 (10 km at 20 000 per km, as the line menu in the next
			// test shows) plus 5 000 for its end node.
			Run("drag 210 580 660 550 0.5");
			Assert.Equal("205 000", Text("TotalPrice"));
			Assert.True(Shown("Tutorial/Step1"));
			// This still click adds 95 000, which equals a 100 000 transformator minus a 5 000
			// node, as the board test prices them.
			Run("mouse down 610 520", "mouse up 610 520");
			Assert.Equal("300 000", Text("TotalPrice"));
			Assert.True(Shown("Tutorial/Step2"));
			// The line to the factory at screen 1260 850, world (30, 25), connects the first
			// access point.
			Run("drag 710 580 1260 850 0.5");
			Assert.Equal("1/2", Text("ConnectedAccessPoints"));
			// After step 3 is closed, a still click on the factory opens its info panel; the Czech
			// texts are matched exactly as the game shows them.
			Run("click Tutorial/Step3/Close", "mouse down 1360 930", "mouse up 1360 930");
			Assert.Contains("Label \"Továrna\"\n  Text \"Továrna odebírá elektřinu ze sítě 22 kV.\"\n  Voltage \"22 kV\"", Run("print InfoPanel"));
			Assert.True(Shown("Tutorial/Step5"));
			// Clicking the panel closes it. The second line is then drawn towards the other access
			// point, and a still click near its end moves the tutorial to step 6.
			Run("click InfoPanel", "drag 710 580 1260 200 0.5", "mouse down 1210 170", "mouse up 1210 170");
			Assert.False(Shown("InfoPanel"));
			Assert.True(Shown("Tutorial/Step6"));
			// Finish stays hidden until every access point is connected.
			Assert.False(Shown("Finish"));
			Run("drag 1310 230 1360 200 0.5");
			Assert.Equal("2/2", Text("ConnectedAccessPoints"));
			Assert.True(Shown("Tutorial/Step8"));
			Assert.Equal("458 544", Text("TotalPrice"));

			// A 0.4 kV end node has no world menu: the GUI panel opens and switches it to a transformator.
			Assert.Contains("Price \"Cena: 500 kreditů\"\n  Remove", Run("drag 1310 230 1290 130 0.5", "print NodeMenu"));
			// Switch replaces the 0.4 kV end node in place, and the total rises by 21 523.
			Run("click NodeMenu/Switch");
			Assert.Equal("480 067", Text("TotalPrice"));

			// Finish offers the final total as the new record's price.
			Run("click Finish");
			Assert.Equal("480 067", Text("NewRecordPrice"));
			Run("type NewRecordName Pepa", "click NewRecordOk");
			Assert.Equal("Pepa", Text("TopScore/Level1/Row0/name"));
			// The stored price is a float, so it is matched only up to the decimal point; levels
			// that were not played stay as empty lists.
			string json = File.ReadAllText(Path.Combine(Application.persistentDataPath, "TopScoreData.json"));
			Assert.StartsWith("{\"level1\":[{\"Name\":\"Pepa\",\"ScorePrize\":480067.", json);
			Assert.EndsWith("],\"level2\":[],\"level3\":[]}", json);
			// Reopening the table from the menu shows the saved row without offering a new record.
			Run("click TopScore/Close", "click TopScoreMenu");
			Assert.Equal("480 067", Text("TopScore/Level1/Row0/prize"));
			Assert.False(Shown("NewRecordDialog"));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void LinesNodesAndTheirMenusOnTheBoard()
		{
			Level(1);
			// Across the river the line turns invalid and is dropped on release; so is one longer than 30 km at 110 kV.
			Assert.Contains("Invalid", Run("mouse down 210 580", "mouse move 400 700", "mouse move 660 900", "wait 0.1", "print Line110kV(Clone)"));
			// Releasing the invalid line removes it. The drag to 1900 550 ends far past the 30 km
			// limit for 110 kV, so neither attempt leaves a line and the total stays 0.
			Run("mouse up 660 900", "mouse down 160 550", "mouse up 160 550", "drag 210 580 1900 550 0.5", "mouse down 160 550", "mouse up 160 550");
			Assert.False(Shown("Line110kV(Clone)"));
			Assert.Equal("0", Text("TotalPrice"));
			Run("drag 210 580 660 550 0.5");

			// A still click on the board closes the open menu, the next one places a 110/22 kV transformator; its menu deletes it.
			Run("mouse down 800 300", "mouse up 800 300", "mouse down 800 300", "mouse up 800 300");
			// 305 000 is the 205 000 line and node plus 100 000 for the transformator.
			Assert.Equal("305 000", Text("TotalPrice"));
			// A click on the transformator opens its menu, and the option at 750 330 deletes it,
			// taking the 100 000 back off.
			Run("mouse down 800 300", "mouse up 800 300", "mouse down 750 330", "mouse up 750 330", "wait 0.1");
			Assert.False(Shown("Transformator110to22kV(Clone)"));
			Assert.Equal("205 000", Text("TotalPrice"));

			// 400 550 is world (-56, -5), on the line. 200 000 for the section at 20 000 per km
			// means the line is 10 km long.
			Run("mouse down 400 550", "mouse up 400 550");
			Assert.Equal("Jednotková cena: 20 000 kred./km", Text("LineMenu/PricePerKm"));
			Assert.Equal("Cena úseku: 200 000 kreditů", Text("LineMenu/Price"));
			Run("click LineMenu/Remove", "wait 0.1");
			// Removing the line keeps its end node, so its 5 000 stays on the total.
			Assert.Equal("5 000", Text("TotalPrice"));
			Assert.False(Shown("Line110kV(Clone)"));

			// The end node moves with its line; too far for the line, it snaps back.
			Run("mouse down 160 550", "mouse up 160 550", "drag 210 580 660 550 0.5", "drag 660 550 760 450 0.5");
			// Dragged to screen 760 450, the node sits at world ((760 - 960) / 10, (450 - 600) /
			// 10) = (-20, -15). The longer line raises the total from 205 000 to 248 311.
			Transform node = GameObject.Find("Node110kV(Clone)").transform;
			Assert.Equal("(-20.0, -15.0, 0.0)", node.position.ToString());
			Assert.Equal("248 311", Text("TotalPrice"));
			// At screen 1800 550 the line would be too long, so the node returns to (-20, -15) and
			// the price does not change.
			Run("drag 760 450 1800 550 0.5");
			Assert.Equal("(-20.0, -15.0, 0.0)", node.position.ToString());
			Assert.Equal("248 311", Text("TotalPrice"));

			// Access points have no world menu: the GUI panel shows them without remove and switch.
			Assert.Contains("NodeMenu\n  Description \"Továrna 22 kV\"\n  Price \"Cena: 0 kreditů\"\n  Close", Run("mouse down 1260 850", "mouse up 1260 850", "print NodeMenu"));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void BoardClickPlacesATransformatorAfterANodeMove()
		{
			// The node drag leaves a menu open, yet board clicks still place a transformator: 348
			// 311 = 248 311 + 100 000.
			Level(1);
			Run("drag 210 580 660 550 0.5", "drag 660 550 760 450 0.5");
			Assert.Equal("248 311", Text("TotalPrice"));
			// The first still click closes the open menu, the next places a 110/22 kV transformator.
			Run("mouse down 800 300", "mouse up 800 300", "mouse down 800 300", "mouse up 800 300");
			Assert.Equal("348 311", Text("TotalPrice"));
			Assert.True(Shown("Transformator110to22kV(Clone)"));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void BoardCameraPansZoomsAndFollowsTheScreenSize()
		{
			// 51.75 is the starting size and, as the scroll back shows, also the largest one.
			// Pinching and scrolling zoom in, and dragging pans.
			Level(1);
			Camera camera = Camera.main;
			Assert.Equal(51.75f, camera.orthographicSize, 2);
			Run("pinch 960 500 300");
			Assert.InRange(camera.orthographicSize, 20f, 45f);
			Run("scroll -20");
			Assert.Equal(51.75f, camera.orthographicSize, 2);
			Run("scroll 5", "drag 960 300 860 400 0.5");
			Assert.Equal(34.5f, camera.orthographicSize, 2);
			Assert.Equal(new Vector3(32f, -25.5f, -100f), camera.transform.position);

			// A resize is reported in the log. On a 1280x720 screen the camera's viewport covers
			// 675 of the 720 pixel rows.
			Screen.SetSize(1280, 720);
			Assert.Contains("On Resize (1280.0, 720.0)", Run("wait 0.2"));
			Assert.Equal(675f / 720f, camera.rect.height, 4);
			// On a 320x400 screen the tutorial is scaled by 320/360.
			Screen.SetSize(320, 400);
			Run("wait 0.2");
			Assert.Equal(320f / 360f, GameObject.Find("Tutorial").transform.localScale.x, 4);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void BoardPansAfterAStillClickOnADrawLineOption()
		{
			// After the pan the camera sits at x -32. A still click on the draw-line option must
			// not turn the following drag into a line, so that drag pans the camera by 64, to x
			// 32.
			Level(1);
			Camera camera = Camera.main;
			Run("scroll 5", "drag 960 300 1260 300 0.5");
			Assert.Equal(-32f, camera.transform.position.x, 2);
			// The source's draw-line option is at screen (315, 611) now.
			Run("mouse down 315 611", "mouse up 315 611", "drag 960 300 660 300 0.5");
			Assert.Equal(32f, camera.transform.position.x, 2);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void AppOpensDratyFromTheCityAndBacksOut()
		{
			// Starts the whole app on the city scene, which opens Draty from its Dráty button.
			// Each Back then climbs one level until the city title shows again.
			AppRun.Start();
			Run("wait 3", "click Dráty", "wait 3");
			Assert.True(Shown("GameDraty/DratyMenu"));
			Run("click HowToPlayMenu");
			Assert.False(Shown("DratyMenu"));
			// The how-to page's grid lays out two columns on the 1920x1080 screen.
			Assert.Equal(2, GameObject.Find("HowToPlay/ViewPort/Content").GetComponent<GridLayoutGroup>().constraintCount);
			// Opening the how-to popup during a level keeps the built network and its total.
			Run("click BackButton", "click Level1", "wait 0.2", "drag 210 580 660 550 0.5", "click HowToPlayPopup");
			Assert.Equal("205 000", Text("TotalPrice"));
			Assert.True(Shown("HowToPlay"));
			Run("click BackButton");
			Assert.False(Shown("HowToPlay"));
			Assert.True(Shown("GUI"));
			Run("click GUI/TopStrip/Back", "click TopScoreMenu", "click BackButton");
			Assert.True(Shown("DratyMenu"));
			Assert.Contains("\"Město\"", Run("click BackButton", "wait 3", "print TitleText"));
			Assert.Empty(Engine.Errors);
		}

		static Node Spawn(Voltage voltage, bool transformator, float x, float y)
		{
			// The factory's spawn calls take no voltage, so the GUI voltage is switched first. A
			// transformator spawned under 22 kV comes out as 0.4/22 kV (Voltage.kV04to22), as the
			// voltage test checks.
			GameController.Instance.Gui.SwitchVoltage(voltage);
			PrefabFactory factory = GamePlan.Active.PrefabFactory;
			Vector3 at = new Vector3(x, y, 0f);
			Node node = transformator ? factory.SpawnTransformatorAt(at) : factory.SpawnNodeAt(at);
			// Spawned nodes are added to the network by hand; Fed later looks the transformator up
			// in this node list.
			GamePlan.Active.Network.AddNode(node);
			return node;
		}

		/// <summary>What a drag from a node's draw-line option does: start, point at the target, end; true if they got connected.</summary>
		static bool Connect(Node from, Node to, Voltage voltage)
		{
			// A line the rules reject leaves no connection, so the result is read from the
			// connection list and not from the calls.
			GamePlan.Active.ActiveTargetNode = to;
			from.DrawLine(voltage);
			from.DrawLine(voltage);
			from.EndDrawLine();
			return from.Connections.Exists(line => line.GetNeighbourOf(from) == to);
		}

		static Node Fed(Node source, float x, float y)
		{
			// Makes a 110 kV end node joined to the source and replaces it with a transformator.
			// The function returns the last transformator in the network's list, which the tests
			// take to be the replacement.
			Node end = Spawn(Voltage.kV110, false, x, y);
			Assert.True(Connect(source, end, Voltage.kV110));
			end.ReplaceWithTransformator();
			return GamePlan.Active.Network.Nodes.FindLast(n => n.IsTransformator);
		}

		static Node Named(string name)
		{
			return GameObject.Find(name).GetComponent<Node>();
		}

		[Fact]
		public void VoltagesConnectivityAndCumulativeLowVoltageLengths()
		{
			// A 110 kV line from the source to a house is refused, while one to the works is kept
			// and counted.
			Level(3);
			Node source = Named("Source"), house1 = Named("House1"), house2 = Named("House2");
			Assert.False(Connect(source, house1, Voltage.kV110));
			Assert.True(Connect(source, Named("Works"), Voltage.kV110));
			Assert.Equal("1/3", Text("ConnectedAccessPoints"));
			Node low = Spawn(Voltage.kV22, true, 9f, -35f);
			Assert.Equal(Voltage.kV04to22, low.Voltage);
			Assert.True(Connect(low, house1, Voltage.kV04));
			// House1 is linked to the transformator but not fed, because the transformator itself
			// has no feed yet.
			Assert.False(house1.ConnectedToSource);
			Node high = Fed(source, -40f, -35f);
			// A 22 kV line cannot end at a 0.4 kV house, but it can reach the 0.4/22 kV
			// transformator, which then feeds house1.
			Assert.False(Connect(high, house1, Voltage.kV22));
			Assert.True(Connect(high, low, Voltage.kV22));
			Assert.Equal("2/3", Text("ConnectedAccessPoints"));
			// LineDistanceKm is the length of 0.4 kV line from the feeding transformator: 2.2 km
			// for house1 and zero for the transformator itself.
			Assert.Equal(2.2f, house1.LineDistanceKm, 3);
			Assert.Equal(0f, low.LineDistanceKm);
			// 1 km on from house1 makes 3.2 km of 0.4 kV line from the transformator: too long; 2.9 km straight is not.
			Assert.False(Connect(house1, house2, Voltage.kV04));
			Assert.True(Connect(low, house2, Voltage.kV04));
			Assert.Equal("3/3", Text("ConnectedAccessPoints"));
			// Removing the only 22 kV line cuts off both houses, leaving only the works connected.
			low.Connections.Find(line => line.GetNeighbourOf(low) == high).Remove();
			Assert.Equal("1/3", Text("ConnectedAccessPoints"));
			Assert.Empty(Engine.Errors);

			// House2 is 2.28 km straight from the transformator and 1.4 + 1 km through house1: the shorter way counts.
			Level(3);
			// Level 3 is loaded afresh, so the earlier node references are stale and the houses
			// are found again by name.
			low = Spawn(Voltage.kV22, true, 20f, -28f);
			Assert.True(Connect(Fed(Named("Source"), -40f, -35f), low, Voltage.kV22));
			Assert.True(Connect(low, house1 = Named("House1"), Voltage.kV04));
			Assert.True(Connect(low, house2 = Named("House2"), Voltage.kV04));
			Assert.True(Connect(house1, house2, Voltage.kV04));
			Assert.Equal(2.28f, house2.LineDistanceKm, 2);
		}

		[Fact]
		public void MovingANodeRecomputesTheLowVoltageLengths()
		{
			// The layout matches the first voltage test; the transformator at world (9, -35) is at
			// screen (1050, 250).
			Level(3);
			Node house1 = Named("House1"), house2 = Named("House2"), low = Spawn(Voltage.kV22, true, 9f, -35f);
			Assert.True(Connect(Fed(Named("Source"), -40f, -35f), low, Voltage.kV22));
			Assert.True(Connect(low, house1, Voltage.kV04));
			Assert.False(Connect(house1, house2, Voltage.kV04));
			// Moved from (9, -35) to (15, -35), 1 km from house1: 1 km on from house1 is short enough now.
			Run("drag 1050 262 1110 250 0.5");
			Assert.Equal(1f, house1.LineDistanceKm, 3);
			Assert.True(Connect(house1, house2, Voltage.kV04));
			Assert.Equal("2/3", Text("ConnectedAccessPoints"));
			// Moved back, house2 is 3.2 km of 0.4 kV line from the transformator again: disconnected.
			Run("drag 1110 262 1050 250 0.5");
			Assert.Equal("1/3", Text("ConnectedAccessPoints"));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void HospitalNeedsTwoIndependentBranches()
		{
			Level(2);
			Node source = Named("Source"), hospital = Named("Hospital");
			// Two 110/22 kV transformators are fed from the source, and a transformator spawned at
			// 22 kV sits between them and the hospital.
			Node first = Fed(source, -20f, 10f), second = Fed(source, -20f, -20f), shared = Spawn(Voltage.kV22, true, 0f, -5f);
			// Two transformators feed the hospital through one shared node: one branch only.
			Assert.True(Connect(first, shared, Voltage.kV22));
			Assert.True(Connect(second, shared, Voltage.kV22));
			Assert.True(Connect(shared, hospital, Voltage.kV22));
			Assert.False(hospital.ConnectedToSource);
			Assert.Equal("0/1", Text("ConnectedAccessPoints"));
			Assert.False(Shown("Finish"));
			// The direct line from the first transformator shares no node with the path from the
			// second one through the shared node. This gives the hospital two independent
			// branches, so it counts and Finish appears.
			Assert.True(Connect(first, hospital, Voltage.kV22));
			Assert.Equal("1/1", Text("ConnectedAccessPoints"));
			Assert.True(Shown("Finish"));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void TopScoreKeepsTheFiveCheapestOfAFileThePlayersMayEdit()
		{
			AppRun.Start("--scene", "GameDratyDevel");
			Run("wait 1");
			// The score file is written before the table is opened, so the table shows its rows.
			// ScoreTimeTicks are TimeSpan ticks, 10 000 000 per second, so 3 000 000 000 is 300 s
			// and shows as 5:00.
			File.WriteAllText(Path.Combine(Application.persistentDataPath, "TopScoreData.json"), "{\"level1\":["
				+ "{\"Name\":\"A\",\"ScorePrize\":100,\"ScoreTimeTicks\":600000000},{\"Name\":\"B\",\"ScorePrize\":200,\"ScoreTimeTicks\":1200000000},"
				+ "{\"Name\":\"C\",\"ScorePrize\":300,\"ScoreTimeTicks\":1800000000},{\"Name\":\"D\",\"ScorePrize\":400,\"ScoreTimeTicks\":2400000000},"
				+ "{\"Name\":\"E\",\"ScorePrize\":1500,\"ScoreTimeTicks\":3000000000}]}");
			Run("click TopScoreMenu");
			Assert.Equal("E", Text("TopScore/Level1/Row4/name"));
			Assert.Equal("1 500", Text("TopScore/Level1/Row4/prize"));
			Assert.Equal("5:00", Text("TopScore/Level1/Row4/time"));
			// 2000 is dearer than the fifth row's 1 500, so no dialog opens. 250 ranks between 200
			// and 300: it takes row 2, pushes the 400 row to row 4, and the 1 500 row drops out of
			// the five.
			GameController.Instance.OpenTopScore("level1", 2000f, TimeSpan.FromSeconds(600));
			Run("wait 0.1");
			Assert.False(Shown("NewRecordDialog"));
			GameController.Instance.OpenTopScore("level1", 250f, TimeSpan.FromSeconds(30));
			Run("wait 0.1", "type NewRecordName N", "click NewRecordOk");
			Assert.Equal("N", Text("TopScore/Level1/Row2/name"));
			Assert.Equal("0:30", Text("TopScore/Level1/Row2/time"));
			Assert.Equal("D", Text("TopScore/Level1/Row4/name"));
			// The saved file holds five level1 rows and an empty list for level2.
			TopScoreData saved = JsonUtility.FromJson<TopScoreData>(File.ReadAllText(Path.Combine(Application.persistentDataPath, "TopScoreData.json")));
			Assert.Equal(5, saved.level1.Count);
			Assert.Empty(saved.level2);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void NewRecordIsOfferedByTheTableRankingAndKept()
		{
			AppRun.Start("--scene", "GameDratyDevel");
			Run("wait 1");
			string path = Path.Combine(Application.persistentDataPath, "TopScoreData.json");
			// All five rows take 60 s (600 000 000 ticks), so only the price can decide the rank.
			File.WriteAllText(path, "{\"level1\":["
				+ "{\"Name\":\"A\",\"ScorePrize\":100,\"ScoreTimeTicks\":600000000},{\"Name\":\"B\",\"ScorePrize\":200,\"ScoreTimeTicks\":600000000},"
				+ "{\"Name\":\"C\",\"ScorePrize\":300,\"ScoreTimeTicks\":600000000},{\"Name\":\"D\",\"ScorePrize\":400,\"ScoreTimeTicks\":600000000},"
				+ "{\"Name\":\"E\",\"ScorePrize\":500,\"ScoreTimeTicks\":600000000}]}");
			Run("click TopScoreMenu");
			// Dearer than all five though faster: not asked; cheaper than the last though slower: asked and kept.
			GameController.Instance.OpenTopScore("level1", 600f, TimeSpan.FromSeconds(10));
			Run("wait 0.1");
			Assert.False(Shown("NewRecordDialog"));
			GameController.Instance.OpenTopScore("level1", 450f, TimeSpan.FromSeconds(120));
			Run("wait 0.1", "type NewRecordName N", "click NewRecordOk");
			// 450 beats the 500 row, so the new score takes the last place, both in the table and
			// in the file.
			Assert.Equal("N", Text("TopScore/Level1/Row4/name"));
			TopScoreData saved = JsonUtility.FromJson<TopScoreData>(File.ReadAllText(path));
			Assert.Equal("N", saved.level1[4].Name);
			Assert.Empty(Engine.Errors);
		}
	}
}
