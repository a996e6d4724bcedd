/*
 * Plays each mini-game by sending AppRun command strings ("wait", "click", "drag", "shake", "mic")
 * and checking scene objects found by name. A game test calls Open to start the app and enter a
 * game from its city label. It then feeds input and checks the on-screen texts. It ends with
 * OkBackToCity, which checks the return to MainMenu, a stopped microphone and an empty engine
 * error list. Text, Number and At read UI values and screen positions for assertions and drag
 * commands.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityTools.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The six mini-games (jobs G5-G11), each played from its city label to OK and back to the city.</summary>
	public class MiniGameTests
	{
		/// <summary>
		/// Polls up to 20 times at half-second waits, so about 10 seconds, for a label panel whose
		/// text matches. If none appears, panel stays null and the click line throws, failing the
		/// test.
		/// </summary>
		static void Open(string label)
		{
			AppRun.Start();
			// A fixed seed makes Random-based choices in the games repeat from run to run.
			UnityEngine.Random.InitState(7);
			LocationPointLabelPanel panel = null;
			for (int i = 0; i < 20 && panel == null; i++)
			{
				AppRun.Do("wait 0.5");
				panel = Array.Find(UnityEngine.Object.FindObjectsOfType<LocationPointLabelPanel>(), p => p.text.text == label);
			}
			Assert.True(EventSystem.Click(panel.gameObject));
			// Gives the game scene 3 seconds to load before pressing its start button.
			AppRun.Do("wait 3", "click StartButton");
		}

		static void OkBackToCity()
		{
			AppRun.Do("click OkButton", "wait 3");
			Assert.Equal("MainMenu", App.Instance.CurrentSceneName);
			Assert.False(Microphone.IsRecording(null));
			Assert.Empty(Engine.Errors);
		}

		static string Text(string name)
		{
			return GameObject.Find(name).GetComponent<Text>().text;
		}

		/// <summary>
		/// Takes the text before the first space and parses it as an integer, so "1200 ot./min."
		/// gives 1200. A decimal text such as "4.93 m/s" would throw, which is why some tests parse
		/// with float instead.
		/// </summary>
		static int Number(string name)
		{
			return int.Parse(Text(name).Split(' ')[0]);
		}

		static string At(Component ui)
		{
			// A null camera maps the world position straight to screen pixels. The result is
			// formatted as "x y" so it can be spliced into a drag command.
			Vector2 p = RectTransformUtility.WorldToScreenPoint(null, ui.transform.position);
			return p.x + " " + p.y;
		}

		[Fact]
		public void CerpadloTakesEachPartOnlyOnItsOwnSlotAndFinishesAfterTheSixth()
		{
			Open("Čerpadlo");
			DragAndDropObject part = UnityEngine.Object.FindObjectOfType<DragAndDropObject>();
			// idle is the part's resting screen point. first is the slot currently wanted, and the
			// PartImage sprite must show it.
			string idle = At(part), first = part.dragAndDropTargets[0].name;
			Assert.Equal(first, GameObject.Find("PartImage").GetComponent<Image>().sprite.name);
			// A drop at 100 100 is not the wanted slot, so the part must snap back and the wanted
			// slot must stay the same.
			AppRun.Do("drag " + idle + " 100 100 0.5", "wait 0.5");
			Assert.Equal(idle, At(part));
			Assert.Equal(first, part.dragAndDropTargets[0].name);
			// Each pass drops the part on the current wanted slot. The matching Parts child must
			// exist only after the drop, and the next pass reads the next wanted slot.
			for (int i = 0; i < 6; i++)
			{
				string id = part.dragAndDropTargets[0].name;
				Assert.Null(GameObject.Find("Parts/" + id));
				AppRun.Do("drag " + idle + " " + At(part.dragAndDropTargets[0]) + " 0.5");
				Assert.NotNull(GameObject.Find("Parts/" + id));
			}
			// The finish panel must appear only after a delay of at most 0.6 seconds.
			Assert.Null(GameObject.Find("FinishPanel"));
			AppRun.Do("wait 0.6");
			Assert.NotNull(GameObject.Find("FinishPanel"));
			Assert.Null(GameObject.Find("DraggablePart"));
			OkBackToCity();
		}

		[Fact]
		public void GeneratorRisesOnlyWithAccelerationOverTwo()
		{
			Open("Generátor");
			// A magnitude of 1.9 stays below the threshold of two, so progress remains "0 %".
			AppRun.Do("shake 0 0 1.9 1");
			Assert.Equal("0 %", Text("progressText"));
			Assert.Equal("Toč zařízením...", Text("text"));
			AppRun.Do("shake 0 0 3 1");
			Assert.InRange(Number("progressText"), 15, 60);
			AppRun.Do("shake 0 0 3 6");
			Assert.Equal("100 %", Text("progressText"));
			Assert.Equal("Úkol splněn", Text("text"));
			OkBackToCity();
		}

		[Fact]
		public void KontejnmentHasAnEarthquakeOverThreeThenWindFromTheMicrophone()
		{
			Open("Kontejnment");
			KontejnmentCamera camera = UnityEngine.Object.FindObjectOfType<KontejnmentCamera>();
			// The orbit distance is stored so that, once shaking stops, the camera can be checked
			// to be back on it to one decimal place.
			float orbit = Vector3.Distance(camera.transform.position, camera.target.position);
			AppRun.Do("shake 0 0 2.5 1");
			Assert.Equal("0° MSK", Text("progressText"));
			Assert.False(camera.shaking);
			AppRun.Do("shake 0 0 4 1");
			Assert.True(camera.shaking);
			Assert.Equal("ZEMĚTŘESENÍ", Text("title"));
			Assert.InRange(float.Parse(Text("progressText").Split('°')[0]), 1f, 4.2f);
			AppRun.Do("shake 0 0 4 6");
			Assert.Null(GameObject.Find("ProgressPanel"));
			Assert.False(camera.shaking);
			Assert.Equal(orbit, Vector3.Distance(camera.transform.position, camera.target.position), 1);
			AppRun.Do("click ContinueButton");
			Assert.Equal("VÍTR (ORKÁN)", Text("title"));
			AppRun.Do("mic 0.5 7");
			Assert.NotNull(GameObject.Find("FinishPanel2"));
			// includeInactive is true so the panel is found even when it is hidden.
			Assert.Equal("216 km/h", GameObject.Find("GameKontejnment").GetComponentInChildren<KontejnmentProgressPanel>(true).ProgressText);
			OkBackToCity();
		}

		[Fact]
		public void SlunceFinishesWhenColumnAndPanelFaceTheSun()
		{
			Open("Slunce");
			AppRun.Do("wait 0.1");
			Assert.Equal("164 W", Text("powerText"));
			// The second drag's vertical movement lifts the power from 164 W to 789 W. The small
			// vertical drag after it then completes the game.
			AppRun.Do("drag 900 800 734 800 1", "drag 900 300 900 100 1");
			Assert.Equal("789 W", Text("powerText"));
			AppRun.Do("drag 900 300 900 343 1");
			Assert.NotNull(GameObject.Find("EndPanel"));
			Transform column = GameObject.Find("Sloup").transform;
			float yaw = column.localEulerAngles.y;
			// Once the game has ended, a horizontal drag must no longer change the column's yaw.
			AppRun.Do("drag 900 800 500 800 1");
			Assert.Equal(yaw, column.localEulerAngles.y);
			OkBackToCity();
		}

		[Fact]
		public void TurbinaSpinsUpWhileTheMicrophoneIsLouderThanAFifth()
		{
			Open("Turbína");
			// A loudness of 0.15 is under a fifth, so the speed stays at zero.
			AppRun.Do("mic 0.15 1");
			Assert.Equal("0 ot./min.", Text("progressText"));
			Assert.Equal("Foukej do mikrofonu...", Text("text"));
			AppRun.Do("mic 0.5 1");
			Assert.InRange(Number("progressText"), 400, 1800);
			Animator animator = GameObject.Find("Turbina").GetComponent<Animator>();
			// The animation speed follows the slider value until full speed, where it is 1.
			Assert.Equal(GameObject.Find("slider").GetComponent<Slider>().value, animator.speed);
			Assert.Null(GameObject.Find("Para"));
			AppRun.Do("mic 0.5 6");
			Assert.Equal("3000 ot./min.", Text("progressText"));
			Assert.Equal(1f, animator.speed);
			Assert.NotNull(GameObject.Find("Para"));
			Assert.StartsWith("Turbína se otáčí rychlostí 3 000 ot./min.", Text("title"));
			OkBackToCity();
		}

		[Fact]
		public void VitrNeedsFullWindAndTheHeadTurnedIntoIt()
		{
			Open("Vítr");
			AppRun.Do("mic 0.5 1");
			Assert.Equal("4.93 m/s", Text("windText"));
			AppRun.Do("mic 0.5 3", "wait 3");
			Assert.Equal("16 m/s", Text("windText"));
			Assert.Equal("0 MW", Text("powerText"));
			AppRun.Do("drag 900 300 1092 300 1", "wait 3");
			// After the drag the power must lie between 0.5 and 1.99 MW. It is parsed as a float
			// because it can be fractional.
			Assert.InRange(float.Parse(Text("powerText").Split(' ')[0]), 0.5f, 1.99f);
			AppRun.Do("wait 12");
			Assert.NotNull(GameObject.Find("EndPanel"));
			OkBackToCity();
		}

		[Fact]
		public void MicInputGivesThePeakOfTheLatestSamplesWhileEnabledAndFocused()
		{
			AppRun.Start("--scene", "GameTurbina");
			MicInput mic = null;
			Engine.Build(() => mic = Example.SceneKit.Node<MicInput>("Mic"));
			Assert.True(Microphone.IsRecording(null));
			AppRun.Do("mic 0.6 0.5");
			// Loudness is the peak of recent samples, here 0.6 to three decimals.
			Assert.Equal(0.6f, MicInput.MicLoudness, 3);
			AppRun.Do("wait 0.1");
			// After 0.1 seconds without input the value falls to 0, so only the latest samples
			// count.
			Assert.Equal(0f, MicInput.MicLoudness);
			// Losing focus or disabling the component stops recording, and regaining it restarts
			// recording.
			Engine.Call(mic, "OnApplicationFocus", false);
			Assert.False(Microphone.IsRecording(null));
			Engine.Call(mic, "OnApplicationFocus", true);
			Assert.True(Microphone.IsRecording(null));
			mic.enabled = false;
			Assert.False(Microphone.IsRecording(null));
			mic.enabled = true;
			Assert.True(Microphone.IsRecording(null));
			Assert.Empty(Engine.Errors);
		}
	}
}
