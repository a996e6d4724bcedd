/*
 * Creates named screen prefabs inside this RectTransform and switches between them, optionally
 * through a ScreenSwitchAnimation, keeping a history of OpenScreenParams for Back. OpenScreen
 * instantiates the new screen, blocks further opens, disables the EventSystem and calls Init. When
 * the screen raises Initialized, ScreenInitializedCallback either finishes the switch at once or
 * starts the animation. When the animation completes, Update releases the old screen, activates
 * the new one, re-enables input and unblocks. Update also passes container size changes on to both
 * screens, and a static stack makes the last pushed manager available as Current.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityTools.Utils;

namespace UnityTools.Screens
{
	/// <summary>
	/// MonoBehaviour that manages screens.
	/// </summary>
	public class ScreenManager : MonoBehaviour
	{
		/// <summary>
		/// Suffix for tablet screens.
		/// </summary>
		protected string tabletScreenNameSuffix = "Tablet";

		/// <summary>
		/// Limit in diagonal inches between phone and tablet.
		/// </summary>
		protected float tabletDiagonalLimit = 7.0f;

		/// <summary>
		/// Static stack of screen managers.
		/// </summary>
		protected static Stack<ScreenManager> screenManagers;

		/// <summary>
		/// The start screen.
		/// </summary>
		public string startScreen;

		/// <summary>
		/// Prefabs of available screens.
		/// </summary>
		public Screen[] screens;

		/// <summary>
		/// Screens container.
		/// </summary>
		protected RectTransform screensContainer;

		/// <summary>
		/// Current screen.
		/// </summary>
		protected Screen currentScreen;

		/// <summary>
		/// Old screen.
		/// </summary>
		protected Screen oldScreen;

		/// <summary>
		/// Disabled from the start of a switch until the new screen is activated, so neither screen
		/// receives input mid-transition.
		/// </summary>
		protected EventSystem eventSystem;

		/// <summary>
		/// Last container size handed to screens; Update compares the live rect against these to
		/// detect resizes.
		/// </summary>
		protected float screenWidth;

		protected float screenHeight;

		/// <summary>
		/// Current animation.
		/// </summary>
		protected ScreenSwitchAnimation currentAnimation;

		/// <summary>
		/// Set when an animation is initialized so the next Update skips stepping it once.
		/// </summary>
		protected bool animationFrameLocked;

		/// <summary>
		/// True from an accepted OpenScreen until the new screen is activated; OpenScreen refuses
		/// while it is set.
		/// </summary>
		protected bool locked;

		/// <summary>
		/// Set by Back around its OpenScreen call so the screen being left is not pushed back onto
		/// the history.
		/// </summary>
		protected bool historyStackLocked;

		/// <summary>
		/// Created on the first push; null and empty both mean no history.
		/// </summary>
		protected Stack<OpenScreenParams> historyStack;

		/// <summary>
		/// Pushes the screen manager.
		/// </summary>
		/// <param name="screenManager">Screen manager.</param>
		public static void PushScreenManager(ScreenManager screenManager)
		{
			// The shared stack is created on first use.
			if (screenManagers == null)
			{
				screenManagers = new Stack<ScreenManager>();
			}

			screenManagers.Push(screenManager);
		}

		/// <summary>
		/// Pops the screen manager.
		/// </summary>
		public static void PopScreenManager()
		{
			// Popping with no managers is ignored.
			if (screenManagers != null && screenManagers.Count > 0)
			{
				screenManagers.Pop();
			}
		}

		/// <summary>
		/// Gets the current top screen manager.
		/// </summary>
		/// <value>The current.</value>
		public static ScreenManager Current
		{
			get
			{
				if (screenManagers != null && screenManagers.Count > 0)
				{
					return screenManagers.Peek();
				}

				return null;
			}
		}

		/// <summary>
		/// Suffix for tablet screens.
		/// </summary>
		public string TabletScreenNameSuffix
		{
			get
			{
				return tabletScreenNameSuffix;
			}
			set
			{
				tabletScreenNameSuffix = value;
			}
		}

		/// <summary>
		/// Limit in diagonal inches between phone and tablet.
		/// </summary>
		public float TabletDiagonalLimit
		{
			get
			{
				return tabletDiagonalLimit;
			}
			set
			{
				tabletDiagonalLimit = value;
			}
		}

		public bool Locked
		{
			get
			{
				return locked;
			}
		}

		/// <summary>
		/// Prefers the history stack. If OpenScreen refuses (locked or no prefab), the popped
		/// params are pushed back so they are not lost. With no history it falls back to
		/// GetDefaultBack, whose base version returns null, making Back return false. The isBack
		/// flag lets animation selection differ for backward moves.
		/// </summary>
		public bool Back()
		{
			if (historyStack != null && historyStack.Count > 0)
			{
				var openScreenParams = historyStack.Pop();

				historyStackLocked = true;
				bool opened = OpenScreen(openScreenParams, true, true);
				historyStackLocked = false;

				if (!opened)
				{
					historyStack.Push(openScreenParams);
				}

				return opened;
			}

			if(currentScreen != null)
			{
				var back = GetDefaultBack(currentScreen.OpenScreenParams);
				if (back != null)
				{
					historyStackLocked = true;
					bool opened = OpenScreen(back, true, true);
					historyStackLocked = false;

					return opened;
				}
			}

			return false;
		}

		/// <summary>
		/// The next recorded screen recreates the stack.
		/// </summary>
		public void ClearHistory()
		{
			historyStack = null;
		}

		/// <summary>
		/// Tears down both screens, deactivating and releasing each only if it is in that state,
		/// destroys their objects and clears all switch and history state.
		/// </summary>
		public void Reset()
		{
			if (oldScreen != null)
			{
				if (oldScreen.IsActive)
				{
					oldScreen.Deactivate();
				}
				
				if (oldScreen.IsInitialized)
				{
					oldScreen.Release();
				}

				Destroy(oldScreen.gameObject);
				oldScreen = null;
			}

			if (currentScreen != null)
			{
				if (currentScreen.IsActive)
				{
					currentScreen.Deactivate();
				}
				
				if (currentScreen.IsInitialized)
				{
					currentScreen.Release();
				}

				Destroy(currentScreen.gameObject);
				currentScreen = null;
			}

			currentAnimation = null;
			animationFrameLocked = false;
			locked = false;
			historyStackLocked = false;
			historyStack = null;
		}

		/// <summary>
		/// Opens the screen.
		/// </summary>
		/// <param name="openScreenParams">Open screen parameters.</param>
		/// <param name="useDefaultAnimation">If set to <c>true</c> uses default animation.</param>
		public bool OpenScreen(OpenScreenParams openScreenParams, bool useDefaultAnimation = true, bool isBack = false)
		{
			// A default animation is only looked up when there is a screen to switch from; the
			// base lookup returns null, so switches are unanimated unless a subclass overrides it.
			if (useDefaultAnimation && currentScreen != null)
			{
				var animation = GetDefaultScreenSwitchAnimation(openScreenParams, currentScreen.OpenScreenParams, isBack);
				return OpenScreen(openScreenParams, animation);
			}

			return OpenScreen(openScreenParams, (ScreenSwitchAnimation)null);
		}

		/// <summary>
		/// Opens the screen.
		/// </summary>
		/// <param name="openScreenParams">Open screen parameters.</param>
		/// <param name="animationDirection">Animation direction.</param>
		public bool OpenScreen(OpenScreenParams openScreenParams, AnimationDirection animationDirection)
		{
			// Shorthand that wraps the direction in a move animation.
			ScreenSwitchMoveAnimation screenSwitchMoveAnimation = new ScreenSwitchMoveAnimation(animationDirection);
			return OpenScreen(openScreenParams, screenSwitchMoveAnimation);
		}

		/// <summary>
		/// Opens the screen.
		/// </summary>
		/// <param name="openScreenParams">Open screen parameters.</param>
		/// <param name="screenSwitchAnimation">Screen switch animation.</param>
		public bool OpenScreen(OpenScreenParams openScreenParams, ScreenSwitchAnimation screenSwitchAnimation)
		{
			// Returns false without side effects while a switch is running or when no prefab
			// matches the name, including the tablet suffix.
			if (Locked || GetScreenPrefab(openScreenParams.ScreenName) == null)
			{
				return false;
			}

			locked = true;

			currentAnimation = screenSwitchAnimation;

			// The outgoing screen is recorded in history unless Back is running, then kept as
			// oldScreen until the switch completes.
			if (currentScreen != null)
			{
				if (!historyStackLocked)
				{
					if (historyStack == null)
					{
						historyStack = new Stack<OpenScreenParams>();
					}

					historyStack.Push(currentScreen.OpenScreenParams);
				}

				oldScreen = currentScreen;
			}
			else
			{
				// With no previous screen, any given animation is dropped because there is nothing
				// to animate from.
				currentAnimation = null;
			}

			currentScreen = CreateScreen(openScreenParams.ScreenName);
			if (currentScreen != null)
			{
				// The new screen starts at the origin and behind its siblings, so the old screen
				// stays on top until the new one reports Initialized.
				currentScreen.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
				currentScreen.transform.SetAsFirstSibling();
				// The handler is attached before Init, so a screen that raises Initialized inside
				// Init is still observed.
				currentScreen.Initialized += new ScreenInitializedDelegate(ScreenInitializedCallback);

				if (eventSystem == null)
				{
					eventSystem = EventSystem.current;
				}
				// Re-enabled only once the new screen is activated, in ScreenInitializedCallback
				// or in Update.
				eventSystem.enabled = false;

				if (oldScreen != null)
				{
					oldScreen.Deactivate();
				}

				// The switch now waits for the screen to raise Initialized.
				currentScreen.Init(this, openScreenParams, screenWidth, screenHeight);
			}
			else
			{
				// If creation fails, the old screen is discarded and the manager unblocked
				// immediately.
				if (oldScreen != null)
				{
					oldScreen.Deactivate();
					oldScreen.Release();
					Destroy(oldScreen.gameObject);
					oldScreen = null;
				}
				currentAnimation = null;
				locked = false;
			}

			// True means the request was accepted, not that the screen has finished opening.
			return true;
		}

		/// <summary>
		/// Override point for choosing an animation from the target, the current screen and
		/// direction.
		/// </summary>
		protected virtual ScreenSwitchAnimation GetDefaultScreenSwitchAnimation(OpenScreenParams newScreenOpenParams, OpenScreenParams currentScreenOpenParams, bool isBack)
		{
			return null;
		}

		/// <summary>
		/// Override point for Back's target when the history is empty.
		/// </summary>
		protected virtual OpenScreenParams GetDefaultBack(OpenScreenParams screenOpenParams)
		{
			return null;
		}

		/// <summary>
		/// Called when MonoBehaviour is being awake.
		/// </summary>
		protected virtual void Awake()
		{
			// The container's initial size becomes the size given to every screen until Update
			// sees a change.
			screensContainer = GetComponent<RectTransform>();
			eventSystem = EventSystem.current;
			screenWidth = screensContainer.rect.width;
			screenHeight = screensContainer.rect.height;
		}

		/// <summary>
		/// Called when MonoBehaviour is starting.
		/// </summary>
		protected virtual void Start()
		{
			// Nothing opens automatically when startScreen is empty.
			if (!string.IsNullOrEmpty(startScreen))
			{
				OpenScreen(new OpenScreenParams(startScreen));
			}
		}

		/// <summary>
		/// Called when MonoBehaviour is being updated.
		/// </summary>
		protected virtual void Update()
		{
			// The animation is stepped only after ScreenInitializedCallback has initialized it.
			// When Update returns true, the old screen is released and destroyed, the new one
			// activated, input restored and the manager unblocked.
			if (currentAnimation != null && currentAnimation.Initialized)
			{
				if (animationFrameLocked)
				{
					animationFrameLocked = false;
				}
				else
				{
					if (currentAnimation.Update(Time.deltaTime))
					{
						oldScreen.Release();
						Destroy(oldScreen.gameObject);
						oldScreen = null;
						currentScreen.Activate();
						currentAnimation = null;

						eventSystem.enabled = true;

						locked = false;
					}
				}
			}

			// Checked every frame, including during animations, so both screens follow container
			// size changes.
			Rect rect = screensContainer.rect;
			if (rect.width != screenWidth || rect.height != screenHeight)
			{
				Resize(rect.width, rect.height);
			}
		}

		/// <summary>
		/// Unsubscribing keeps a later Initialized from rerunning the switch. Without an animation
		/// the old screen is removed at once. The new screen is then moved on top, and either the
		/// animation receives both screens or the new screen is activated and the manager
		/// unblocked.
		/// </summary>
		private void ScreenInitializedCallback()
		{
			currentScreen.Initialized -= ScreenInitializedCallback;

			if (oldScreen != null && currentAnimation == null)
			{
				oldScreen.Release();
				Destroy(oldScreen.gameObject);
				oldScreen = null;
			}

			currentScreen.transform.SetAsLastSibling();

			if (currentAnimation != null)
			{
				animationFrameLocked = true;
				currentAnimation.Init(currentScreen, oldScreen, screenWidth, screenHeight);
			}
			else
			{
				currentScreen.Activate();

				locked = false;
				eventSystem.enabled = true;
			}
		}

		/// <summary>
		/// Stores the new size and forwards it to whichever screens exist.
		/// </summary>
		private void Resize(float screenWidth, float screenHeight)
		{
			this.screenWidth = screenWidth;
			this.screenHeight = screenHeight;

			if (currentScreen != null)
			{
				currentScreen.Resize(screenWidth, screenHeight);
			}

			if (oldScreen != null)
			{
				oldScreen.Resize(screenWidth, screenHeight);
			}
		}

		/// <summary>
		/// Creates the screen.
		/// </summary>
		/// <returns>The screen.</returns>
		/// <param name="screenName">Screen name.</param>
		private Screen CreateScreen(string screenName)
		{
			// The instance takes the prefab's name, dropping the clone suffix Instantiate adds.
			// Parenting with worldPositionStays false keeps the prefab's local layout.
			Screen screenPrefab = GetScreenPrefab(screenName);
			if (screenPrefab == null)
			{
				return null;
			}

			Screen screen = Instantiate(screenPrefab);
			screen.gameObject.name = screenPrefab.gameObject.name;

			screen.transform.SetParent(screensContainer.transform, false);

			return screen;
		}

		/// <summary>
		/// Gets the screen prefab.
		/// </summary>
		/// <returns>The screen prefab.</returns>
		/// <param name="screenName">Screen name.</param>
		private Screen GetScreenPrefab(string screenName)
		{
			// On devices at or above tabletDiagonalLimit the suffix is appended, so "Menu" becomes
			// "MenuTablet" on a 10-inch screen with the default 7.0 limit. There is no fallback to
			// the plain name, and the first prefab with a matching name wins.
			if (screens == null)
			{
				return null;
			}

			if (ScreenUtils.DiagonalInches >= tabletDiagonalLimit)
			{
				screenName += tabletScreenNameSuffix;
			}

			for (int i = 0; i < screens.Length; i++)
			{
				if (screens[i].name == screenName)
				{
					return screens[i];
				}
			}

			return null;
		}
	}
}
