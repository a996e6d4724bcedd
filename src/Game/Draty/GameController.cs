/*
 * Switches one scene between a menu, a how-to-play screen, a top-score screen and game-plan
 * screens through a lazily created singleton. GlobalInit must run first, because it finds every
 * screen object in the scene and then opens the menu. Each Open call and InitGame first goes
 * through CloseAllScreens, which hides every screen and releases every game plan. It then
 * activates one screen and records it as currentScreen, which Back forwards to when that screen is
 * IBackable.
 */
using System;
using App.Scripts.Screens.GameScreen.Games.GameDraty;
using UnityEngine;

namespace Game.Draty
{
	public class GameController
	{
		public MouseController MouseController { get; private set; }
		public GUI Gui { get { return this.gui; } }
		public Tutorial Tutorial { get { return this.tutorial; } }
		/// <summary>
		/// Measured from the last InitGame; before any game starts, startGame is the default
		/// DateTime, so the span is very large.
		/// </summary>
		public TimeSpan GameTime { get { return DateTime.Now - this.startGame; } }

		private static GameController instance = null;
		public static GameController Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GameController();
				}
				return instance;
			}
		}

		private GamePlan[] gamePlans;
		private GamePlan activeGamePlan;
		private DratyMenu dratyMenu;
		private GUI gui;
		private TopScore topScore;
		private HowToPlay howToPlay;
		private Tutorial tutorial;
		private UnityEngine.MonoBehaviour currentScreen;

		private DateTime startGame;

		public void GlobalInit()
		{
			this.gamePlans = UnityEngine.Object.FindObjectsOfType<GamePlan>();
			this.dratyMenu = UnityEngine.Object.FindObjectOfType<DratyMenu>();
			this.gui = UnityEngine.Object.FindObjectOfType<GUI>();
			this.topScore = UnityEngine.Object.FindObjectOfType<TopScore>();
			this.howToPlay = UnityEngine.Object.FindObjectOfType<HowToPlay>();
			this.tutorial = UnityEngine.Object.FindObjectOfType<Tutorial>();

			MouseController = new MouseController();

			OpenMenu();
		}
		public void GlobalRelease()
		{
			ReleaseGame();
		}

		public void InitGame(string gamePlanId)
		{
			CloseAllScreens();

			// gamePlanId must match the GamePlanId of a plan found by GlobalInit; otherwise
			// GetGamePlanById returns null and the Init call throws.
			this.activeGamePlan = GetGamePlanById(gamePlanId);
			this.activeGamePlan.Init();

			this.gui.gameObject.SetActive(true);
			this.tutorial.gameObject.SetActive(this.activeGamePlan.Tutorial);
			this.tutorial.Reset();

			this.currentScreen = this.activeGamePlan;
			this.startGame = DateTime.Now;
			this.TriggerTutorialStep(0);
		}

		public void ReleaseGame()
		{
			if (this.activeGamePlan != null)
			{
				this.activeGamePlan.Release();
				this.activeGamePlan = null;
			}
		}

		public void OpenMenu()
		{
			CloseAllScreens();

			this.dratyMenu.gameObject.SetActive(true);

			this.currentScreen = this.dratyMenu;
		}
		public void OpenHowToPlay(bool popupMode = false)
		{
			// Popup mode shows how-to-play over the current screen without closing it or replacing
			// currentScreen, which Back relies on.
			if (popupMode)
			{
				this.howToPlay.gameObject.SetActive(true);
				this.howToPlay.PopupMode = true;
			}
			else
			{
				CloseAllScreens();

				this.howToPlay.gameObject.SetActive(true);
				this.howToPlay.PopupMode = false;

				this.currentScreen = this.howToPlay;
			}
		}
		public void OpenTopScore(string gamePlanId = null, float newPrizeScore = 0, TimeSpan newBestScore = default(TimeSpan))
		{
			CloseAllScreens();

			this.topScore.gameObject.SetActive(true);
			this.topScore.RecordNewTopScore(gamePlanId, newPrizeScore, newBestScore);

			this.currentScreen = this.topScore;
		}

		public bool Back()
		{
			// How to play and back - beginning:
			if (this.howToPlay.gameObject.activeSelf && this.howToPlay.PopupMode)
			{
				// The popup is checked before currentScreen because it leaves currentScreen
				// pointing at the screen underneath.
				return this.howToPlay.Back();
			}
			// How to play and back - end.

			if (this.currentScreen != null && this.currentScreen is IBackable)
			{
				return ((IBackable)this.currentScreen).Back();
			}
			// True is returned when no screen handles back itself, including while currentScreen
			// is null.
			return true;
		}

		private void CloseAllScreens()
		{
			foreach (GamePlan gamePlan in this.gamePlans)
			{
				// Every plan is released, not only the active one, so no plan stays initialised
				// when another screen opens; activeGamePlan itself is left set.
				gamePlan.Release();
			}

			this.dratyMenu.gameObject.SetActive(false);
			this.gui.gameObject.SetActive(false);
			this.howToPlay.gameObject.SetActive(false);
			this.topScore.gameObject.SetActive(false);
			this.tutorial.gameObject.SetActive(false);

			this.currentScreen = null;
		}
		private GamePlan GetGamePlanById(string gamePlanId)
		{
			foreach (GamePlan gamePlan in this.gamePlans)
			{
				if (gamePlan.GamePlanId == gamePlanId)
				{
					return gamePlan;
				}
			}
			return (null);
		}

		public void TriggerTutorialStep(int step)
		{
			if (GamePlan.Active.Tutorial)
			{
				this.tutorial.Init();
				this.tutorial.TriggerStep(step);
			}
		}
	}
}
