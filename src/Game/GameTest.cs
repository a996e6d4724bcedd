/*
 * A GameView whose Init and Release do nothing, so it keeps the base Back, which returns true.
 */
using UnityEngine;
using UnityTools.Utils;

namespace Game
{
	public class GameTest : GameView
	{
		public override void Init()
		{
		}

		public override void Release()
		{
		}
	}
}
