// The UnityTools demo scenes: one per Demo script in src/UnityTools/Demo, with the fields that it needs.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityTools.Demo;
using UnityTools.UI;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// Each of these scenes is one object named after its demo type and carrying that
		/// component, with no fields to fill.
		/// </summary>
		[Scene("DemoAnchors")] static void DemoAnchors() { SceneKit.Node<DemoAnchors>("DemoAnchors"); }
		[Scene("DemoCsvDataTable")] static void DemoCsvDataTable() { SceneKit.Node<DemoCsvDataTable>("DemoCsvDataTable"); }
		[Scene("DemoCsvUtils")] static void DemoCsvUtils() { SceneKit.Node<DemoCsvUtils>("DemoCsvUtils"); }
		[Scene("DemoDataTable")] static void DemoDataTable() { SceneKit.Node<DemoDataTable>("DemoDataTable"); }
		[Scene("DemoGps")] static void DemoGps() { SceneKit.Node<DemoGps>("DemoGps"); }
		[Scene("DemoTimers")] static void DemoTimers() { SceneKit.Node<DemoTimers>("DemoTimers"); }
		[Scene("DemoXmlBuilder")] static void DemoXmlBuilder() { SceneKit.Node<DemoXmlBuilder>("DemoXmlBuilder"); }

		[Scene("DemoColorEasing")]
		static void DemoColorEasing()
		{
			// The Canvas object itself carries the demo, whose references point at its four
			// children: two 100x100 images, a 300x300 image and a 300x20 slider.
			Transform canvas = SceneKit.Node<Canvas>("Canvas").transform;
			DemoColorEasing demo = canvas.gameObject.AddComponent<DemoColorEasing>();
			demo.fromImage = SceneKit.Ui<Image>("From", canvas, 100f, 100f);
			demo.toImage = SceneKit.Ui<Image>("To", canvas, 100f, 100f);
			demo.mainImage = SceneKit.Ui<Image>("Main", canvas, 300f, 300f);
			demo.slider = SceneKit.Ui<Slider>("Slider", canvas, 300f, 20f);
		}

		[Scene("DemoSimpleSwipe")]
		static void DemoSimpleSwipe()
		{
			// An EventSystem is created first so the swipe area can receive pointer events.
			SceneKit.Node<EventSystem>("EventSystem");
			Transform canvas = SceneKit.Node<Canvas>("Canvas").transform;
			// The 640x480 image carries both the Swipe and the demo, and the demo is given that
			// same Swipe instance.
			Swipe swipe = SceneKit.Ui<Image>("Swipe", canvas, 640f, 480f).gameObject.AddComponent<Swipe>();
			swipe.gameObject.AddComponent<DemoSimpleSwipe>().swipe = swipe;
		}
	}
}
