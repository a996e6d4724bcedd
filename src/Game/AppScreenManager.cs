/*
 * Extends the screen manager so the open screen is readable from outside, and returns null as the
 * default switch animation for every screen change.
 */
using UnityEngine;
using UnityTools.Screens;

namespace Game
{
	public class AppScreenManager : ScreenManager
    {
    	public UnityTools.Screens.Screen CurrectScreen
    	{
    		get { return currentScreen; }
    	}

    	protected override ScreenSwitchAnimation GetDefaultScreenSwitchAnimation(OpenScreenParams newScreenOpenParams, OpenScreenParams currentScreenOpenParams, bool isBack)
    	{
    		return null;
    	}
    }
}
