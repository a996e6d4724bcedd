/*
 * Base class for mini-games, with overridable Init and Release hooks and a Back that returns true
 * by default, which lets GameScreen leave.
 */
using UnityEngine;
using UnityTools.UI;

namespace Game
{
	public class GameView : RectTransformView
	{
        public virtual void Init()
		{
		}

		public virtual void Release()
		{
		}

        public virtual bool Back()
        {
            return true;
        }
    }
}
