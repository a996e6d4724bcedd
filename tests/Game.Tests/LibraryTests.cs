/*
 * Exercises the UnityTools UI, input, timer, config and file helpers inside the AppRun harness.
 * Start launches the example on the empty DemoAnchors scene with the mouse released and no
 * touches, then builds an event system and a canvas and hands the canvas to the test's builder.
 * Each test therefore creates only the objects it checks. The tests then step frames with wait and
 * input commands and compare positions, sizes, events and log text with values worked out for the
 * 1920x1080 default screen. TestScreen and SlidePopup are the minimal subclasses that the screen
 * and popup managers need as prefabs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Belsaro.UI;
using Example;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityTools.Core;
using UnityTools.IO;
using UnityTools.Screens;
using UnityTools.Timers;
using UnityTools.TouchControls;
using UnityTools.UI;
using UnityTools.UI.Navigation;
using UnityTools.UI.Popups;
using UnityTools.Utils;
using Xunit;

namespace Game.Tests
{
	using Popup = UnityTools.UI.Popups.Popup;
	using Screen = UnityTools.Screens.Screen;

	public class LibraryTests
	{
		/// <summary>Starts the example (mouse released, no touches) on the empty DemoAnchors scene, then builds, as a scene load does, an event system and a canvas with the test's objects.</summary>
		static void Start(Action<Transform> build, params string[] options)
		{
			// The caller's options come first and the scene is always DemoAnchors. Mouse and
			// touches are reset before the start so that input left by an earlier test cannot
			// carry over.
			List<string> args = new List<string>(options) { "--scene", "DemoAnchors" };
			Input.SetMouse(Vector3.zero, false);
			Input.SetTouches();
			AppRun.Start(args.ToArray());
			Engine.Build(() =>
			{
				SceneKit.Node<EventSystem>("EventSystem");
				build(SceneKit.Node<Canvas>("Canvas").transform);
			});
		}

		static int Count(string text, string part)
		{
			// Counts the occurrences of part in text: splitting on it yields one more piece than
			// there are matches.
			return text.Split(part).Length - 1;
		}

		/// <summary>A screen as the app's screens are: it reports itself initialized at once.</summary>
		public class TestScreen : Screen
		{
			public override void Init(ScreenManager manager, OpenScreenParams openParams, float width, float height)
			{
				base.Init(manager, openParams, width, height);
				OnInitialized();
			}
		}

		/// <summary>BottomUpAnimatedPopup is abstract: a project's popup derives from it.</summary>
		public class SlidePopup : BottomUpAnimatedPopup
		{
		}

		[Fact]
		public void DemoScenesLogTheirResults()
		{
			// Each row names a demo scene, followed by the texts its log must contain after the
			// start.
			string[][] demos =
			{
				new[] { "DemoCsvDataTable", "Rows: 3", "Horak", "Petr;Horak;31" },
				new[] { "DemoCsvUtils", "Number of items: 4", "\"Martin\"" },
				new[] { "DemoDataTable", "DataTable.xml", "Petr" },
				new[] { "DemoGps", "3923.89" },
				new[] { "DemoXmlBuilder", "<A name=\"Martin\" surname=\"Kolar\">", "</Test>" },
				new[] { "DemoAnchors" },
			};
			foreach (string[] demo in demos)
			{
				AppRun.Start("--scene", demo[0]);
				for (int i = 1; i < demo.Length; i++)
					Assert.Contains(demo[i], AppRun.Log);
				Assert.Empty(Engine.Errors);
			}

			// The colour easing is still running at 1.6 s, with the slider between 0.1 and 1; 5 s
			// later the colours match and the slider is at 5.
			AppRun.Start("--scene", "DemoColorEasing");
			AppRun.Do("wait 1.6");
			Image main = GameObject.Find("Main").GetComponent<Image>(), to = GameObject.Find("To").GetComponent<Image>();
			Slider slider = GameObject.Find("Slider").GetComponent<Slider>();
			Assert.InRange(slider.value, 0.1f, 1f);
			Assert.False(to.color == main.color);
			AppRun.Do("wait 5");
			Assert.True(to.color == main.color);
			Assert.Equal(5f, slider.value);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void TimersTickOnTheFramesAndCompleteAfterTheirCount()
		{
			AppRun.Start("--scene", "DemoTimers");
			AppRun.Do("wait 3.5");
			// Within 3.5 s the demo's two repeating timers tick three times each and its timeout
			// fires once.
			Assert.Equal(3, Count(AppRun.Log, "Tick 1"));
			Assert.Equal(3, Count(AppRun.Log, "Tick 2"));
			Assert.Equal(1, Count(AppRun.Log, "TIMEOUT"));

			int ticks = 0, completed = 0;
			// With a 0.5 s interval and a count of two, both ticks fire within the 2 s wait; then
			// Completed is raised once and the timer stops.
			Timer timer = new Timer(0.5f, 2);
			timer.Tick += () => ticks++;
			timer.Completed += (sender, args) => completed++;
			timer.Start();
			int frames = 0;
			// A zero interval ticks once per frame, and the 2 s wait steps 60 frames.
			Timer everyFrame = new Timer(0f);
			everyFrame.Tick += () => frames++;
			everyFrame.Start();
			AppRun.Do("wait 2");
			Assert.Equal(2, ticks);
			Assert.Equal(1, completed);
			Assert.False(timer.Running);
			Assert.Equal(60, frames);
			// The per-frame timer is disposed so that it stops ticking before later tests run.
			everyFrame.Dispose();
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void ConfigLocaleAndSettingsReadTheShippedDataAndPersist()
		{
			AppRun.Start("--scene", "DemoAnchors");
			// Missing keys read as an empty string and as 0.
			Assert.Contains("openUrl", Config.GetString("WebView.JavaScript.Links"));
			Assert.Equal("", Config.GetString("Missing"));
			Assert.Equal(0, Config.GetInt("Missing"));
			// The shipped config gets an extra Scale entry, and a child process runs this test
			// assembly with the cs-CZ argument. The finally block restores the file even if the
			// check fails.
			string config = Path.Combine(Resources.RootFolder, "Config", "Config.xml"), shipped = File.ReadAllText(config);
			File.WriteAllText(config, shipped.Replace("</Config>", "<Scale>1.5</Scale></Config>"));
			try
			{
				// a new run reads the config afresh, under a culture with a decimal comma
				var next = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("dotnet") { ArgumentList = { typeof(LibraryTests).Assembly.Location, "cs-CZ" }, RedirectStandardOutput = true });
				// The child's whole standard output must be exactly "3".
				Assert.Equal("3", next.StandardOutput.ReadToEnd());
			}
			finally
			{
				File.WriteAllText(config, shipped);
			}
			// Missing locale keys come back wrapped in brackets.
			Assert.Equal("Město", Locale.GetString("SceneName.MainMenu"));
			Assert.Equal("[Missing]", Locale.GetString("Missing"));

			string page = Path.Combine(Resources.RootFolder, "Locale", "cs", "TestPage.html");
			Directory.CreateDirectory(Path.GetDirectoryName(page));
			// Both br tags, in either case, become newlines. The newline and indent after the
			// first one are dropped, the double space before the second shrinks to one, and the
			// final newline goes.
			File.WriteAllText(page, "<p>One<br/>\n   two  <BR>three</p>\n");
			try
			{
				Assert.Equal("<p>One\ntwo \nthree</p>", Locale.GetHtml("TestPage"));
			}
			finally
			{
				File.Delete(page);
			}

			int changed = 0;
			string custom = null;
			GlobalEvents.LocaleChangedDelegate onChanged = () => changed++;
			GlobalEvents.CustomEventDelegate onCustom = (id, data) => custom = id + data;
			GlobalEvents.LocaleChanged += onChanged;
			GlobalEvents.Custom += onCustom;
			// English lacks the key, so it comes back bracketed. Switching to English and back to
			// Czech raises LocaleChanged twice.
			Settings.Locale = "en";
			Assert.Equal("[SceneName.MainMenu]", Locale.GetString("SceneName.MainMenu"));
			Settings.Locale = "cs";
			// The custom event hands its id "Score" and data 5 to the handler.
			GlobalEvents.OnCustom("Score", 5);
			GlobalEvents.LocaleChanged -= onChanged;
			GlobalEvents.Custom -= onCustom;
			Assert.Equal(2, changed);
			Assert.Equal("Score5", custom);
			Assert.Equal("Město", Locale.GetString("SceneName.MainMenu"));

			// Settings keys live in PlayerPrefs under a "Settings." prefix, so a value set there
			// directly is read back by Settings.
			PlayerPrefs.SetInt("Settings.Level", 3);
			Assert.Equal(3, Settings.GetInt("Level"));
			Settings.SetInt("Volume", 7);
			Settings.SetEnum("Platform", RuntimePlatform.Android);
			Assert.Equal(RuntimePlatform.Android, Settings.GetEnum<RuntimePlatform>("Platform"));
			// An enum that was never saved reads as the default, and a repeated read gives the
			// same result.
			Assert.Equal(default(RuntimePlatform), Settings.GetEnum<RuntimePlatform>("NeverSaved"));
			Assert.Equal(default(RuntimePlatform), Settings.GetEnum<RuntimePlatform>("NeverSaved"));
			// ForceSave writes PlayerPrefs.json, with enums stored as their names and the locale
			// as set above.
			Settings.ForceSave();
			string saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"));
			Assert.Contains("\"Settings.Volume\": 7", saved);
			Assert.Contains("\"Settings.Platform\": \"Android\"", saved);
			Assert.Contains("\"Settings.Locale\": \"cs\"", saved);
		}

		[Fact]
		public void CsvFileWriterQuotesAndTheReaderReadsItBack()
		{
			string path = Path.GetTempFileName();
			using (CsvFileWriter writer = new CsvFileWriter(path))
			{
				// The writer quotes the value holding quotes and a comma and doubles its inner
				// quotes. The value with a line break spans two file lines, yet it reads back as
				// one row.
				writer.WriteRow(new CsvRow { "Name", "Note" });
				writer.WriteRow(new CsvRow { "Kolar", "says \"hi\", twice" });
				writer.WriteRow(new CsvRow { "Horak", "two\nlines" });
			}
			Assert.Equal("Kolar,\"says \"\"hi\"\", twice\"", File.ReadAllLines(path)[1]);
			using (CsvFileReader reader = new CsvFileReader(path))
			{
				CsvRow row = new CsvRow();
				// The first read returns the header. ReadRow refills the same row object each time
				// and returns false once no rows are left.
				Assert.True(reader.ReadRow(row));
				Assert.True(reader.ReadRow(row));
				Assert.Equal(new[] { "Kolar", "says \"hi\", twice" }, row);
				Assert.True(reader.ReadRow(row));
				Assert.Equal(new[] { "Horak", "two\nlines" }, row);
				Assert.False(reader.ReadRow(row));
			}
			File.Delete(path);
		}

		[Fact]
		public void ScreenManagerOpensByNameSlidesGoesBackAndResizes()
		{
			ScreenManager manager = null;
			Start(canvas =>
			{
				// Screens opened by base name come from the prefabs with the Tablet suffix, so
				// "Home" becomes HomeTablet and "Detail" becomes DetailTablet.
				manager = SceneKit.Ui<ScreenManager>("Screens", canvas);
				manager.startScreen = "Home";
				manager.screens = new Screen[]
				{
					SceneKit.Prefab(SceneKit.Ui<TestScreen>("HomeTablet", null, 1f, 1f)),
					SceneKit.Prefab(SceneKit.Ui<TestScreen>("DetailTablet", null, 1f, 1f))
				};
			});
			AppRun.Do("wait 0.1");
			TestScreen home = manager.GetComponentInChildren<TestScreen>();
			Assert.Equal("HomeTablet", home.name);
			Assert.True(home.IsActive);

			Assert.True(manager.OpenScreen(new OpenScreenParams("Detail"), AnimationDirection.RightToLeft));
			// Mid-slide, the new screen is still coming in from the right and the old one has
			// moved left. The event system is off meanwhile, and both OpenScreen and Back are
			// refused.
			AppRun.Do("wait 0.15");
			TestScreen detail = manager.transform.GetChild(1).GetComponent<TestScreen>();
			Assert.Equal("DetailTablet", detail.name);
			Assert.InRange(detail.RectTransform.anchoredPosition.x, 1f, 1919f);
			Assert.True(home.RectTransform.anchoredPosition.x < 0f);
			Assert.Null(EventSystem.current);
			Assert.False(manager.OpenScreen(new OpenScreenParams("Home")));
			Assert.False(manager.Back());
			// After the slide the old screen is destroyed, the new one rests at zero and input
			// works again.
			AppRun.Do("wait 0.3");
			Assert.True(home == null);
			Assert.Equal(Vector2.zero, detail.RectTransform.anchoredPosition);
			Assert.True(detail.IsActive);
			Assert.NotNull(EventSystem.current);

			// Back destroys the detail screen and rebuilds the home screen from its prefab.
			Assert.True(manager.Back());
			AppRun.Do("wait 0.1");
			Assert.True(detail == null);
			Assert.Equal("HomeTablet", manager.GetComponentInChildren<TestScreen>().name);
			// An unknown name is refused and leaves the current screen active, and Back with a
			// single screen open is refused too.
			Assert.False(manager.OpenScreen(new OpenScreenParams("Missing")));
			AppRun.Do("wait 0.1");
			Assert.True(manager.GetComponentInChildren<TestScreen>().IsActive);
			Assert.False(manager.Back());

			// The open screen is resized to match the new screen size.
			UnityEngine.Screen.SetSize(1280, 720);
			AppRun.Do("wait 0.1");
			Assert.Equal(new Vector2(1280f, 720f), manager.GetComponentInChildren<TestScreen>().RectTransform.sizeDelta);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void ApplicationContainerLiftsAFocusedInputAboveTheKeyboard()
		{
			RectTransform app = null;
			Start(canvas =>
			{
				app = SceneKit.Ui<ApplicationContainer>("App", canvas).GetComponent<RectTransform>();
				InputField field = SceneKit.Ui<InputField>("Name", app, 400f, 60f);
				field.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -450f);
				field.gameObject.AddComponent<TouchScreenKeyboardInput>();
				SceneKit.Button("Ok", app);
			}, "--platform", "Android");
			// On Android, focusing the field at y -450 lifts the whole container by 588 within 1.5
			// s. Clicking Ok brings it back to 0.
			AppRun.Do("click Name", "wait 1.5");
			Assert.Equal(588f, app.anchoredPosition.y, 1);
			AppRun.Do("click Ok", "wait 1.5");
			Assert.Equal(0f, app.anchoredPosition.y);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void PopupManagerSlidesPopupsInAndOut()
		{
			PopupManager manager = null;
			Start(canvas =>
			{
				manager = SceneKit.Ui<PopupManager>("Popups", canvas);
				manager.popups = new Popup[] { SceneKit.Prefab(SceneKit.Ui<SlidePopup>("Info", null, 1f, 1f)) };
			});
			// A popup opens one screen height below, at y -1080, and slides up to zero within 0.5
			// s. It is sized to the screen and holds the object passed to OpenPopup.
			Popup popup = manager.OpenPopup("Info", "hello");
			Assert.Equal(new Vector2(0f, -1080f), popup.RectTransform.anchoredPosition);
			AppRun.Do("wait 0.5");
			Assert.Equal(Vector2.zero, popup.RectTransform.anchoredPosition);
			Assert.Equal(new Vector2(1920f, 1080f), popup.RectTransform.sizeDelta);
			Assert.Equal("hello", popup.InitObject);
			// The popup's height follows a resize to 720.
			UnityEngine.Screen.SetSize(1280, 720);
			AppRun.Do("wait 0.1");
			Assert.Equal(720f, popup.Height);

			// Opening an unknown popup returns null, and the popup that was open is destroyed.
			Assert.Null(manager.OpenPopup("Missing"));
			AppRun.Do("wait 0.1");
			Assert.True(popup == null);
			popup = manager.OpenPopup("Info");
			AppRun.Do("wait 0.5");
			// PopupOpened turns false at once while the popup slides down; after 0.1 s it is
			// between 0 and -720, and it is destroyed by 0.3 s later.
			manager.CloseCurrentPopup();
			Assert.False(manager.PopupOpened);
			AppRun.Do("wait 0.1");
			Assert.InRange(popup.RectTransform.anchoredPosition.y, -719f, -1f);
			AppRun.Do("wait 0.3");
			Assert.True(popup == null);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void TouchControlsTapDragAndPinchCollidersThroughTheCamera()
		{
			GameObject box = null, ball = null;
			Start(canvas =>
			{
				Camera camera = SceneKit.Node<Camera>("Camera");
				camera.tag = "MainCamera";
				camera.orthographic = true;
				camera.transform.position = new Vector3(0f, 0f, -10f);
				box = SceneKit.Node("Box", null, typeof(BoxCollider), typeof(Touchable), typeof(Tappable), typeof(Draggable));
				box.GetComponent<Tappable>().tapAndHold = true;
				ball = SceneKit.Node("Ball", null, typeof(SphereCollider), typeof(Touchable), typeof(Pinchable));
				ball.transform.position = new Vector3(4f, 0f, 0f);
				ball.GetComponent<SphereCollider>().radius = 1f;
				ball.GetComponent<Touchable>().multipleTouches = true;
				ball.GetComponent<Pinchable>().scaleEnabled = true;
			});
			// 108 screen pixels per world unit: the box spans 906..1014 around the centre 960, 540; a 2 px wobble is still a tap
			string log = AppRun.Do("mouse down 960 540", "mouse move 962 540", "mouse move 960 540", "mouse up 960 540", "mouse down 1000 540", "wait 1.1", "mouse up 1000 540", "mouse down 800 540", "mouse up 800 540");
			// The wobbly click is the one tap. The 1.1 s hold at 1000 540 counts only as
			// tap-and-hold, and 800 540 lies outside the box.
			Assert.Equal(1, Count(log, "OnTap\n"));
			Assert.Equal(1, Count(log, "OnTapAndHold"));
			// Dragging 216 px right and 108 px up, at 108 px per unit, moves the box by (2, 1).
			AppRun.Do("drag 960 540 1176 648 0.3");
			Assert.True(Vector3.Distance(new Vector3(2f, 1f, 0f), box.transform.position) < 0.001f);
			// The ball at world x 4 sits at screen 960 + 4 * 108 = 1392, and spreading the fingers
			// by 100 px doubles its scale.
			AppRun.Do("pinch 1392 540 100");
			Assert.InRange(ball.transform.localScale.x, 1.99f, 2.01f);
			// fingers 100 px apart closing to 10 px: a tenth of the size, not less by their world distance
			AppRun.Do("pinch 1392 540 -90");
			Assert.InRange(ball.transform.localScale.x, 0.199f, 0.201f);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void DragAndDropDropsOnTheTargetUnderThePointerOrCancels()
		{
			DragAndDropObject part = null;
			DragAndDropTarget slot = null;
			Start(canvas =>
			{
				part = SceneKit.Ui<Image>("Part", canvas, 100f, 100f).gameObject.AddComponent<DragAndDropObject>();
				// At x -600 the part sits at screen 360 540. The slot is at the centre (960 540),
				// the far target at 1560, and the cancel area 400 px up, at 960 940.
				part.RectTransform.anchoredPosition = new Vector2(-600f, 0f);
				slot = SceneKit.Ui<DragAndDropTarget>("Slot", canvas, 200f, 200f);
				DragAndDropTarget far = SceneKit.Ui<DragAndDropTarget>("Far", canvas, 200f, 200f);
				far.GetComponent<RectTransform>().anchoredPosition = new Vector2(600f, 0f);
				part.dragAndDropTargets = new[] { slot, far };
				part.cancelRectTransform = SceneKit.Ui("Bin", canvas, 200f, 200f);
				part.cancelRectTransform.anchoredPosition = new Vector2(0f, 400f);
			});
			string events = "";
			part.Drop += (target, dragged) => events += (target == null ? "none" : target.name) + ";";
			slot.DragOver += (target, dragged) => events += "over;";
			slot.DragOut += (target, dragged) => events += "out;";
			// Dropped on the slot, the part snaps to the slot's position.
			AppRun.Do("drag 360 540 960 540 0.3");
			Assert.Equal("over;Slot;", events);
			Assert.Equal(Vector2.zero, part.RectTransform.anchoredPosition);
			// With Nearest selection, the drag leaves the slot and is released over the cancel
			// area at 960 900, so the drop reports no target.
			part.selectionType = DragAndDropObject.SelectionType.Nearest;
			AppRun.Do("drag 960 540 960 900 0.3");
			Assert.Equal("over;Slot;over;out;none;", events);
			// locked from a drag-over handler mid-drag: the release still ends the drag on the slot
			part.DragOver += (target, dragged) => dragged.Locked = true;
			AppRun.Do("drag 960 900 960 540 0.3", "mouse move 360 540", "wait 0.1");
			Assert.Equal("over;Slot;over;out;none;over;Slot;", events);
			Assert.Equal(Vector2.zero, part.RectTransform.anchoredPosition);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void LayoutHelpersPlaceChildrenAndFitTheirSize()
		{
			RectTransform row = null, a = null, b = null, icon = null, box = null, badge = null, cover = null, fit = null;
			VerticalLayoutAlign column = null;
			Start(canvas =>
			{
				// The row resizes to fit its children between a left margin of 10 and a right
				// margin of 20. B has 5 of padding before it, and the Icon is left out of the
				// layout.
				HorizontalLayoutAlign align = SceneKit.Ui<HorizontalLayoutAlign>("Row", canvas, 500f, 50f);
				SceneKit.Set(align, "m_horizontalAlignMode", HorizontalLayoutAlign.HorizontalAlignMode.ResizeToFit);
				SceneKit.Set(align, "m_marginLeft", 10f);
				SceneKit.Set(align, "m_marginRight", 20f);
				row = align.GetComponent<RectTransform>();
				a = SceneKit.Ui("A", row, 100f, 50f);
				b = SceneKit.Set(SceneKit.Ui<LayoutElementPadding>("B", row, 100f, 50f), "m_paddingLeft", 5f).GetComponent<RectTransform>();
				icon = SceneKit.Ui<IgnoreHorizontalLayout>("Icon", row, 30f, 30f).GetComponent<RectTransform>();

				column = SceneKit.Ui<VerticalLayoutAlign>("Column", canvas, 300f, 10f);
				column.marginTop = 4f;
				column.marginBottom = 6f;
				SceneKit.Ui("Title", column.transform, 300f, 40f);
				SceneKit.Set(SceneKit.Ui<LayoutElementPadding>("Text", column.transform, 300f, 60f), "m_paddingTop", 5f);

				box = SceneKit.Ui("Box", canvas, 200f, 100f);
				RectTransformSnap snap = SceneKit.Ui<RectTransformSnap>("Badge", canvas, 20f, 20f);
				SceneKit.Set(snap, "m_target", box);
				SceneKit.Set(snap, "m_horizontalSnap", RectTransformSnap.HorizontalSnap.RightOut);
				SceneKit.Set(snap, "m_verticalSnap", RectTransformSnap.VerticalSnap.TopIn);
				SceneKit.Set(snap, "m_deltaShift", new Vector2(5f, 3f));
				badge = snap.GetComponent<RectTransform>();

				cover = SceneKit.Ui("Photo", SceneKit.Ui<CoverContentLayout>("Cover", canvas, 400f, 300f).transform);
				cover.parent.GetComponent<CoverContentLayout>().contentSizeRatio = 2f;
				cover.parent.GetComponent<CoverContentLayout>().content = cover;
				fit = SceneKit.Ui("Photo", SceneKit.Ui<FitContentLayout>("Fit", canvas, 400f, 300f).transform);
				fit.parent.GetComponent<FitContentLayout>().contentSizeRatio = 2f;
				fit.parent.GetComponent<FitContentLayout>().content = fit;
			});
			// A sits at 10 and B at 10 + 100 + 5 = 115, so the row is 10 + 100 + 5 + 100 + 20 =
			// 235 wide.
			Assert.Equal(10f, a.anchoredPosition.x);
			Assert.Equal(115f, b.anchoredPosition.x);
			Assert.Equal(0f, icon.anchoredPosition.x);
			Assert.Equal(235f, row.rect.width);
			// Widening A by 50 moves B by 50 and widens the row by 50.
			a.sizeDelta = new Vector2(150f, 50f);
			AppRun.Do("wait 0.1");
			Assert.Equal(165f, b.anchoredPosition.x);
			Assert.Equal(285f, row.rect.width);
			// With A destroyed, B moves to 10 + 5 = 15 and the row shrinks to 135.
			UnityEngine.Object.Destroy(a.gameObject);
			AppRun.Do("wait 0.1");
			row.GetComponent<HorizontalLayoutAlign>().UpdateLayout();
			Assert.Equal(15f, b.anchoredPosition.x);
			Assert.Equal(135f, row.rect.width);
			// one child in Cover mode sits halfway between the margins (10..315: 110..215 with its padding)
			icon.gameObject.SetActive(false);
			row.GetComponent<HorizontalLayoutAlign>().horizontalAlignMode = HorizontalLayoutAlign.HorizontalAlignMode.Cover;
			row.sizeDelta = new Vector2(335f, 50f);
			AppRun.Do("wait 0.1");
			Assert.Equal(115f, b.anchoredPosition.x);

			// Text sits at -(4 + 40 + 5) = -49, and the column is 4 + 40 + 5 + 60 + 6 = 115 high.
			column.UpdateLayout();
			Assert.Equal(-49f, column.transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition.y);
			Assert.Equal(115f, column.GetComponent<RectTransform>().rect.height);

			// The badge follows its target: moving the box 50 to the right moves the badge from
			// (105, 47) to (155, 47).
			Assert.Equal(new Vector2(105f, 47f), badge.anchoredPosition);
			box.anchoredPosition = new Vector2(50f, 0f);
			AppRun.Do("wait 0.1");
			Assert.Equal(new Vector2(155f, 47f), badge.anchoredPosition);

			// With a 2:1 content ratio in a 400x300 area, Cover fills the height (600x300) and Fit
			// fills the width (400x200).
			Assert.Equal(new Vector2(600f, 300f), cover.sizeDelta);
			Assert.Equal(new Vector2(400f, 200f), fit.sizeDelta);
			// Setting Left 10 and Top 20 on a new child of the 400x300 Fit area leaves it 390x280.
			RectTransformExtension inset = new RectTransformExtension(SceneKit.Ui("Inset", fit.parent));
			inset.Left = 10f;
			inset.Top = 20f;
			Assert.Equal(new Vector2(390f, 280f), new Vector2(inset.Width, inset.Height));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void ResponsiveGridPicksTheLargestCellsAndFollowsItsSize()
		{
			ResponsiveGridContent grid = null;
			ResponsiveChildView[] cells = new ResponsiveChildView[4];
			Start(canvas =>
			{
				// Four cells in a 400x300 grid form a 2x2 layout of 200x150 cells. The scalable
				// cell keeps its 250x200 size and is scaled by 200/250 and 150/200 to fit.
				grid = SceneKit.Ui<ResponsiveGridContent>("Grid", canvas, 400f, 300f);
				for (int i = 0; i < 3; i++)
					cells[i] = SceneKit.Ui<ResponsiveChildView>("Cell" + i, grid.transform, 10f, 10f);
				ResponsiveScalableChildView scalable = SceneKit.Ui<ResponsiveScalableChildView>("Cell3", grid.transform, 10f, 10f);
				scalable.width = 250f;
				scalable.height = 200f;
				cells[3] = scalable;
				grid.initChilds = cells;
			});
			AppRun.Do("wait 0.1");
			Assert.Equal(new Vector2(200f, 150f), cells[0].Size);
			Assert.Equal(new Vector2(200f, 0f), cells[1].Position);
			Assert.Equal(new Vector2(200f, -150f), cells[3].Position);
			Assert.Equal(new Vector2(250f, 200f), cells[3].Size);
			Assert.Equal(new Vector3(0.8f, 0.75f, 1f), cells[3].transform.localScale);

			// At 800x150 all four cells fit in one row, so the fourth starts at x 600.
			grid.RectTransform.sizeDelta = new Vector2(800f, 150f);
			AppRun.Do("wait 0.1");
			Assert.Equal(new Vector2(600f, 0f), cells[3].Position);
			Assert.Equal(new Vector2(200f, 150f), cells[2].Size);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void TabBarCentresItsButtonsAndReportsTheChosenOne()
		{
			TabBar bar = null;
			RectTransform[] tabs = new RectTransform[3];
			Start(canvas =>
			{
				// The bar stretches along the bottom of the screen, 80 high. Its buttons are
				// capped at 100 wide and centred, so on 1920 px they sit at -100, 0 and 100.
				RectTransform rect = SceneKit.Ui("Tabs", canvas, 1f, 80f);
				rect.anchorMin = Vector2.zero;
				rect.anchorMax = new Vector2(1f, 0f);
				rect.sizeDelta = new Vector2(0f, 80f);
				rect.gameObject.AddComponent<ToggleGroup>();
				bar = rect.gameObject.AddComponent<TabBar>();
				bar.maxButtonWidth = 100f;
				for (int i = 0; i < 3; i++)
				{
					tabs[i] = SceneKit.Ui("Tab" + i, rect, 1f, 1f);
					tabs[i].gameObject.AddComponent<Toggle>().isOn = i == 0;
					tabs[i].gameObject.AddComponent<TabBarButton>().buttonId = "tab" + i;
				}
			});
			string chosen = null;
			bar.ButtonClicked += id => chosen = id;
			Assert.Equal(new Vector2(100f, 80f), tabs[0].sizeDelta);
			Assert.Equal(new[] { -100f, 0f, 100f }, Array.ConvertAll(tabs, t => t.anchoredPosition.x));
			// The ToggleGroup leaves only the clicked tab on, and ButtonClicked passes that tab's
			// buttonId.
			AppRun.Do("click Tab2");
			Assert.Equal("tab2", chosen);
			Assert.Equal(new[] { false, false, true }, Array.ConvertAll(tabs, t => t.GetComponent<Toggle>().isOn));

			// On a 240 px screen the three buttons get 80 each, centred at -80, 0 and 80.
			UnityEngine.Screen.SetSize(240, 400);
			AppRun.Do("wait 0.1");
			Assert.Equal(new[] { -80f, 0f, 80f }, Array.ConvertAll(tabs, t => t.anchoredPosition.x));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void SwipeGallerySnapsToPagesAndKeepsOnlyNearImagesLoaded()
		{
			// The demo gallery has three photo frames, and at the start only the first two have
			// their image active.
			AppRun.Start("--scene", "DemoSimpleSwipe");
			Swipe swipe = UnityEngine.Object.FindObjectOfType<Swipe>();
			PhotoFrame[] frames = swipe.GetComponentsInChildren<PhotoFrame>();
			Func<int, RawImage> image = i => frames[i].GetComponentInChildren<RawImage>(true);
			Assert.Equal(3, frames.Length);
			Assert.Equal(new[] { true, true, false }, Array.ConvertAll(frames, f => f.GetComponentInChildren<RawImage>() != null));
			Assert.Equal(new Vector2(640f, 480f), image(0).rectTransform.sizeDelta);

			// Swiping left snaps to the next page and loads the image that follows it.
			AppRun.Do("drag 1200 540 700 540 0.3", "wait 1");
			Assert.Equal(1, swipe.VisibleIndex);
			Assert.NotNull(image(2).texture);
			AppRun.Do("drag 1200 540 700 540 0.3", "wait 1");
			Assert.Equal(2, swipe.VisibleIndex);
			// On page 2 the strip has moved 1280 px left, and the first image, now two pages away,
			// is unloaded and hidden.
			Assert.Equal(-1280f, frames[0].transform.parent.GetComponent<RectTransform>().anchoredPosition.x, 1);
			Assert.Null(image(0).texture);
			Assert.False(image(0).gameObject.activeSelf);
			// a photo that its server no longer has (404): the download's placeholder is not shown as the photo
			PhotoFrame removed = swipe.AddFrame<PhotoFrame>();
			using (DownloadTests.Server server = new DownloadTests.Server(new Dictionary<string, Action<HttpListenerContext>>()))
			{
				removed.Init(server.Url + "photo_4.jpg");
				AppRun.Do("wait 0.1");
			}
			Assert.Null(removed.GetComponentInChildren<RawImage>(true).texture);
			// Swiping back to page 1 reloads the first image.
			AppRun.Do("drag 700 540 1200 540 0.3", "wait 1");
			Assert.Equal(1, swipe.VisibleIndex);
			Assert.NotNull(image(0).texture);

			// the first frame of a vertical swipe is the one shown
			Swipe column = SceneKit.Ui<Image>("Column", swipe.transform.parent, 300f, 200f).gameObject.AddComponent<Swipe>();
			column.swipeDirection = Swipe.SwipeDirection.Vertical;
			Assert.Equal(0, column.AddFrame<SwipeFrame>().VisibleIndex);
			// a strip two and a half pages long: swiping on reaches its end, the last partial page
			SnapScrollRect strip = SceneKit.Ui<Image>("Strip", swipe.transform.parent, 400f, 100f).gameObject.AddComponent<SnapScrollRect>();
			strip.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 400f);
			strip.vertical = strip.verticalSnap = false;
			strip.content = SceneKit.Ui("Row", strip.transform, 1000f, 100f);
			strip.horizontalIndex = 0;
			// Two 350 px swipes on the 400 px strip reach index 2, the end of the scroll
			// (normalized position 1).
			AppRun.Do("drag 1150 940 800 940 0.3", "wait 1", "drag 1150 940 800 940 0.3", "wait 1");
			Assert.Equal(2, strip.horizontalIndex);
			Assert.Equal(1f, strip.horizontalNormalizedPosition, 3);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void DpiCanvasScalerScalesByThePhysicalDpiUnlessForced()
		{
			DpiCanvasScaler scaler = null;
			Start(canvas =>
			{
				scaler = canvas.gameObject.AddComponent<DpiCanvasScaler>();
				scaler.uiScaleMode = CanvasScaler.ScaleMode.ConstantPhysicalSize;
			}, "--dpi", "144", "--platform", "Android");
			Canvas root = scaler.GetComponent<Canvas>();
			// 144 dpi on Android gives a scale of 144/72 = 2, so the 1920 px canvas is 960 units
			// wide; a forced 216 dpi gives 3.
			Assert.Equal(2f, root.scaleFactor);
			Assert.Equal(960f, root.GetComponent<RectTransform>().rect.width);
			scaler.ForcedDpi = 216f;
			Assert.Equal(3f, root.scaleFactor);
			scaler.ForcedDpi = 0f;
			// With no forced dpi and no reported dpi, the scaler falls back to 96/72.
			UnityEngine.Screen.SetDpi(0f);
			AppRun.Do("wait 0.1");
			Assert.Equal(96f / 72f, root.scaleFactor, 4);
			// The controller's dpi is applied to the scaler, bringing the scale back to 3.
			scaler.gameObject.AddComponent<DpiCanvasScalerController>().dpi = 216;
			AppRun.Do("wait 0.1");
			Assert.Equal(3f, root.scaleFactor);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void FastSwipeFlingsTheScrollRectOnlyOnAQuickFlick()
		{
			ScrollRect list = null;
			Start(canvas =>
			{
				list = SceneKit.Ui<Image>("List", canvas, 600f, 400f).gameObject.AddComponent<ScrollRect>();
				list.content = SceneKit.Ui("Content", list.transform, 600f, 2000f);
				list.horizontal = false;
				list.gameObject.AddComponent<ScrollRectFastSwipe>();
			});
			// A slow 0.3 s drag leaves no velocity. A quick flick sets one, only on y, since
			// horizontal scrolling is off.
			AppRun.Do("mouse down 960 540", "wait 0.3", "mouse up 960 600");
			Assert.Equal(Vector2.zero, list.velocity);
			AppRun.Do("mouse down 960 540", "mouse up 1000 600");
			Assert.Equal(new Vector2(0f, 300f), list.velocity);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void ScreenAndColorUtilsConvert()
		{
			// With dpi 0 the utilities assume 96. The 1600x1200 screen's diagonal is 2000 px,
			// which is 2000/96 inches, and 192 px is 2 inches.
			AppRun.Start("--scene", "DemoAnchors", "--screen", "1600x1200", "--dpi", "0");
			Assert.Equal(96f, ScreenUtils.Dpi);
			Assert.Equal(2000f / 96f, ScreenUtils.DiagonalInches, 3);
			Assert.Equal(2f, ScreenUtils.PixelsToInches(192));
			// Six hex digits give an opaque colour, and eight also carry alpha (80 gives 128/255).
			// Unparseable input gives white.
			Assert.Equal(new Color(1f, 0f, 0f, 1f), ColorUtils.HexToColor("ff0000"));
			Assert.Equal(new Color(0f, 1f, 0f, 128 / 255f), ColorUtils.HexToColor("#00ff0080"));
			Assert.Equal(Color.white, ColorUtils.HexToColor("zz"));
			Assert.Equal(1f, ColorUtils.RandomColor(false).a);
		}
	}
}
