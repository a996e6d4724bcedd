using UnityEngine;

namespace UnityTools.Screens
{
	/// <summary>
	/// Represents base screen.
	/// </summary>
	public class Screen : MonoBehaviour
	{
		/// <summary>
		/// Occurs when initialized.
		/// </summary>
		public event ScreenInitializedDelegate Initialized;

		/// <summary>
		/// Screen manager.
		/// </summary>
		protected ScreenManager screenManager;

		/// <summary>
		/// Rect transform.
		/// </summary>
		protected RectTransform rectTransform;

		/// <summary>
		/// Canvas group.
		/// </summary>
		protected CanvasGroup canvasGroup;

		/// <summary>
		/// Open screen params.
		/// </summary>
		protected OpenScreenParams openScreenParams; //Open screen parameters.

		/// <summary>
		/// Screen width.
		/// </summary>
		protected float screenWidth;

		/// <summary>
		/// Screen height.
		/// </summary>
		protected float screenHeight;

		/// <summary>
		/// Is screen initialized?.
		/// </summary>
		protected bool isInitialized;

		/// <summary>
		/// Is screen active?.
		/// </summary>
		protected bool isActive;

		/// <summary>
		/// Gets a value indicating whether this instance of <see cref="UnityTools.Screens.Screen"/> is initialized.
		/// </summary>
		/// <value><c>true</c> if is initialized; otherwise, <c>false</c>.</value>
		public bool IsInitialized
		{
			get
			{
				return isInitialized;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance of <see cref="UnityTools.Screens.Screen"/> is active.
		/// </summary>
		/// <value><c>true</c> if is active; otherwise, <c>false</c>.</value>
		public bool IsActive
		{
			get
			{
				return isActive;
			}
		}

		/// <summary>
		/// Gets the screen manager.
		/// </summary>
		/// <value>The screen manager.</value>
		public ScreenManager ScreenManager
		{
			get
			{
				return screenManager;
			}
		}

		/// <summary>
		/// Init the screen.
		/// </summary>
		/// <param name="screenManager">Screen manager.</param>
		/// <param name="openScreenParams">Open screen params.</param>
		/// <param name="screenWidth">Screen width.</param>
		/// <param name="screenHeight">Screen height.</param>
		public virtual void Init(ScreenManager screenManager, OpenScreenParams openScreenParams, float screenWidth, float screenHeight)
		{
			this.screenManager = screenManager;
			this.openScreenParams = openScreenParams;
			this.screenWidth = screenWidth;
			this.screenHeight = screenHeight;

			rectTransform = GetComponent<RectTransform>();
			RectTransform.sizeDelta = new Vector2(screenWidth, screenHeight);

			isInitialized = true;
		}

		/// <summary>
		/// Activate the screen.
		/// </summary>
		public virtual void Activate()
		{
			isActive = true;
		}

		/// <summary>
		/// Deactivate the screen.
		/// </summary>
		public virtual void Deactivate()
		{
			isActive = false;
		}

		public virtual void Release()
		{
			openScreenParams = null;
			screenManager = null;
			isInitialized = false;
		}

		/// <summary>
		/// Resize the screen (children class should implement custom behaviour).
		/// </summary>
		/// <param name="screenWidth">Screen width.</param>
		/// <param name="screenHeight">Screen height.</param>
		public virtual void Resize(float screenWidth, float screenHeight)
		{
			this.screenWidth = screenWidth;
			this.screenHeight = screenHeight;

			RectTransform.sizeDelta = new Vector2(screenWidth, screenHeight);
		}

		/// <summary>
		/// Gets open screen params.
		/// </summary>
		/// <value>The open screen params.</value>
		public virtual OpenScreenParams OpenScreenParams
		{
			get
			{
				return openScreenParams;
			}
		}

		/// <summary>
		/// Gets the name of the screen.
		/// </summary>
		/// <value>The name of the screen.</value>
		public virtual string ScreenName
		{
			get
			{
				return openScreenParams.ScreenName;
			}
		}

		/// <summary>
		/// Gets the canvas group.
		/// </summary>
		/// <value>The canvas group.</value>
		public CanvasGroup CanvasGroup
		{
			get
			{
				if (canvasGroup == null)
				{
					canvasGroup = GetComponent<CanvasGroup>();

					if (canvasGroup == null)
					{
						canvasGroup = gameObject.AddComponent<CanvasGroup>();
					}
				}

				return canvasGroup;
			}
		}

		/// <summary>
		/// Gets the rect transform.
		/// </summary>
		/// <value>The rect transform.</value>
		public RectTransform RectTransform
		{
			get
			{
				if (rectTransform == null)
				{
					rectTransform = GetComponent<RectTransform>();
				}

				return rectTransform;
			}
		}

		/// <summary>
		/// Called when screen has been initialized.
		/// </summary>
		protected void OnInitialized()
		{
			ScreenInitializedDelegate initialized = Initialized;
			if (initialized != null)
			{
				initialized();
			}
		}
	}
}
