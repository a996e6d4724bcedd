// Scene Install and the InstallScreen prefab (Android OBB download, job A9); --obb-server points
// InstallScreen.ObbServerPrefix at a server on this machine.
using Game;
using static Example.SceneKit;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>Loaded instead of a content scene while the OBB is downloaded; the screen lives in the App's shell.</summary>
		[Scene("Install")]
		static void Install()
		{
		}

		[ScreenPrefab]
		static UnityTools.Screens.Screen InstallScreenPrefab()
		{
			InstallScreen screen = Ui<InstallScreen>("InstallScreen", null, 1f, 1f);
			screen.infoText = Label("InfoText", screen.transform, "", 600f, 200f);
			return Prefab(screen);
		}
	}
}
