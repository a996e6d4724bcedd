/*
 * Loads the GameDraty scene additively into the current one, waits until loading is done plus a
 * further 0.2 s, then calls Init on the serialized GameDraty. It also contains a DPI-based canvas
 * scaling routine, in which the mobile scale is reduced further on smaller screen diagonals.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityTools.Utils;

namespace Game.Draty
{
	public class GameDratyDevel : MonoBehaviour
	{
		[SerializeField]
		GameDraty gameDraty;
		[SerializeField]
		Canvas canvas;

		void Start()
		{
			this.StartCoroutine(this.Startup());
		}

		IEnumerator Startup()
		{
			AsyncOperation asyncOperation = SceneManager.LoadSceneAsync("GameDraty", LoadSceneMode.Additive);
			while (!asyncOperation.isDone)
			{
				yield return null;
			}

			yield return new WaitForSeconds(.2f);

			this.gameDraty.Init();
		}

		void SetCanvasScaleFromDpi()
		{
			int defaultDesktopDpi = 96;
			int defaultMobileDpi = 160;
			float expectedCanvasScale = 1.0f;
			bool simulateMobile = false;
			string platformSimulation = string.Empty;
			int defaultDpi = 0;
			if (App.Mobile)
			{
				if ((Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) && simulateMobile)
				{
					platformSimulation = "simulated mobile";
					defaultDpi = defaultDesktopDpi;
				}
				else
				{
					platformSimulation = "mobile";
					defaultDpi = defaultMobileDpi;
					// On mobile the scale is the screen DPI relative to 160, so a 320 DPI screen
					// starts at scale 2 before the diagonal adjustment.
					expectedCanvasScale = ScreenUtils.Dpi / defaultMobileDpi;
				}
			}
			else
			{
				platformSimulation = "desktop";
				defaultDpi = defaultDesktopDpi;
				expectedCanvasScale = 1.0f;
			}
			expectedCanvasScale = this.UpdateCanvasScaleFromTabletDiagonal(expectedCanvasScale);
			this.canvas.scaleFactor = expectedCanvasScale;
			Debug.Log("DPI: " + ScreenUtils.Dpi + "; Platform: " + platformSimulation + "; Default Platform DPI: " +
					  defaultDpi + "; Scale: " + expectedCanvasScale);
		}

		float UpdateCanvasScaleFromTabletDiagonal(float canvasScale)
		{
			if (App.Mobile == false)
			{
				return canvasScale;
			}

			// Screens of 9 inches or more keep the scale, those from 8 up to 9 inches get 90%, and
			// smaller ones get 80%. A 7-inch screen at scale 2 therefore ends at 1.6.
			if (ScreenUtils.DiagonalInches >= 9)
			{
				return canvasScale;
			}
			else if (ScreenUtils.DiagonalInches >= 8)
			{
				return canvasScale * 0.9f;
			}
			else
			{
				return canvasScale * 0.8f;
			}
		}
	}
}
