/*
 * Hosts a single game view. Init picks the prefab whose name equals App.Instance.CurrentSceneName,
 * instantiates it under this rect, scales it to fit and then initializes it. Release, Resize and
 * Back forward to that instance, and do nothing when no game was created, with Back then returning
 * true.
 */
using UnityEngine;
using UnityTools.UI;
using UnityTools.Utils;

namespace Game
{
	public class GameContainer : RectTransformView
	{
		[SerializeField]
		GameView[] gamePrefabs;

		GameView gameInstance;

		public void Init()
		{
			InitGame();
		}
		public void Release()
		{
			if (null != gameInstance)
			{
				gameInstance.Release();
				gameInstance = null;
			}
		}
		public void Resize()
		{
			if (null != gameInstance)
			{
				this.RescaleGameInstance();
			}
		}
		public bool Back()
		{
			if (null != gameInstance)
			{
				return gameInstance.Back();
			}
			else
			{
				return true;
			}
		}

		void InitGame()
		{
			GameView gamePrefab = this.FindGamePrefab(App.Instance.CurrentSceneName);
			if (null == gamePrefab)
			{
				return;
			}

			this.gameInstance = GameObject.Instantiate(gamePrefab);
			this.gameInstance.name = gamePrefab.name;
			// Passing false for worldPositionStays keeps the prefab's local layout rather than its
			// world position.
			this.gameInstance.transform.SetParent(this.RectTransform, false);
			this.gameInstance.gameObject.SetActive(true);

			this.RescaleGameInstance();

			this.gameInstance.Init();
		}

		GameView FindGamePrefab(string gameName)
		{
			for (int i = 0; i < gamePrefabs.Length; i++)
			{
				if (gamePrefabs[i].name == gameName)
				{
					return gamePrefabs[i];
				}
			}
			return null;
		}

		void RescaleGameInstance()
		{
			// The smaller ratio wins: a 1000x500 container and a 500x500 game give ratios 2 and 1,
			// so the game is scaled by 1 and fills the height.
			float xScale = this.RectTransformExtension.Width / this.gameInstance.RectTransformExtension.Width;
			float yScale = this.RectTransformExtension.Height / this.gameInstance.RectTransformExtension.Height;
			float scale = xScale < yScale ? xScale : yScale;
			this.gameInstance.transform.localScale = new Vector3(scale, scale, 1f);
		}
	}
}
