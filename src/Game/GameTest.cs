using UnityEngine;
using UnityTools.Framework;
using UnityTools.LocalData;
using UnityTools.Services;
using UnityTools.Services.Analytics;
using UnityTools.Services.Localization;
using UnityTools.UI.Identification;
using UnityTools.UnityExtensions;
using UnityTools.Utils;
using UnityTools.Utils.Attributes;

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
