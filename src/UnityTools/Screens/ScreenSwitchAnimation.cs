/*
 * Base class for transitions between two screens. Init stores the new and old screen with the
 * screen size and sets Initialized, which nothing here resets. The base Update returns false on
 * every call and ignores deltaTime; subclasses override it to animate.
 */
using UnityEngine;

namespace UnityTools.Screens
{
    public class ScreenSwitchAnimation
    {
        protected Screen newScreen;
        protected Screen oldScreen;
        protected float screenWidth;
        protected float screenHeight;
        protected bool initialized;

        public ScreenSwitchAnimation()
        {
        }

        public virtual void Init(Screen newScreen, Screen oldScreen, float screenWidth, float screenHeight)
        {
            this.newScreen = newScreen;
            this.oldScreen = oldScreen;
            this.screenWidth = screenWidth;
            this.screenHeight = screenHeight;
            this.initialized = true;
        }

        public virtual bool Initialized
        {
            get { return initialized; }
        }

        public virtual bool Update(float deltaTime)
        {
            return false;
        }
    }
}
