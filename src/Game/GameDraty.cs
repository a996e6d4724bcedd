/*
 * Connects the generic game view to the Draty GameController. Init only sets a flag, and Update
 * waits until a GamePlan exists in the scene before calling GlobalInit once. Until then, Release
 * does nothing and Back returns true.
 */
using UnityEngine;

namespace Game
{
	public class GameDraty : GameView
	{
		private bool initCalled = false;
		private bool initialized = false;

		public override void Init()
		{
			this.initCalled = true;
		}
		public override void Release()
		{
			if (this.initialized)
			{
				Draty.GameController.Instance.GlobalRelease();
			}
		}
		public override bool Back()
		{
			if (this.initialized)
			{
				return Draty.GameController.Instance.Back();
			}
			else
			{
				return true;
			}
		}

		/*
		 * API
		 */
		public void TopMenuBack()
		{
			this.Back();
		}

		void Update()
		{
			if (this.initialized)
			{
				return;
			}

			if (this.initCalled)
			{
				Draty.GamePlan[] gamePlans = GameObject.FindObjectsOfType<Draty.GamePlan>();
				if (gamePlans.Length > 0)
				{
					Draty.GameController.Instance.GlobalInit();
					this.initialized = true;
				}
			}
		}
	}
}
