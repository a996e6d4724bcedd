/*
 * Hosts a GameContainer inside a screen managed by ScreenManager, forwarding Init, Release and
 * Resize to it after the base screen work. Init calls OnInitialized only after the container has
 * been initialized. Both back handlers ask the container first and leave the screen through
 * App.Instance.Back only when it returns true.
 */
using UnityEngine;
using UnityTools.Utils;
using UnityTools.Screens;

namespace Game
{
    public class GameScreen : UnityTools.Screens.Screen
    {
        [SerializeField]
        GameContainer gameContainer = null;

        public override void Init(ScreenManager screenManager, OpenScreenParams openScreenParams, float screenWidth, float screenHeight)
        {
            base.Init(screenManager, openScreenParams, screenWidth, screenHeight);

            SetDeviceRotationForGame();

            this.gameContainer.Init();

            this.OnInitialized();
        }

        public override void Release()
        {
            base.Release();

            RevertDeviceRotation();

            this.gameContainer.Release();
        }

        public override void Resize(float screenWidth, float screenHeight)
        {
            base.Resize(screenWidth, screenHeight);

            this.gameContainer.Resize();
        }

        public void BackButtonHandler()
        {
			// A false result from gameContainer.Back keeps this screen open.
			if (gameContainer.Back())
			{
				App.Instance.Back();    
			}
        }

		public void BackButtonClickHandler()
		{
			if (gameContainer.Back())
			{
				App.Instance.Back();
			}
		}

		void SetDeviceRotationForGame()
		{

		}
		void RevertDeviceRotation()
		{
		}
	}
}
