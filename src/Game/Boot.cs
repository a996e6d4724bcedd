/*
 * Loads the Main scene: the Windows player shows the animated loader and loads after one second
 * through Invoke, and other platforms hide the loader and load immediately.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game
{
	public class Boot : MonoBehaviour 
	{
		[SerializeField] private GameObject animatedLoader;
		
		void Start()
		{
			if (Application.platform == RuntimePlatform.WindowsPlayer)
			{
				animatedLoader.SetActive(true);
				Invoke("LoadMain", 1f);
			}
			else
			{
				animatedLoader.SetActive(false);
				LoadMain();
			}
		}

		void LoadMain()
		{
			SceneManager.LoadScene("Main");
		}
	}
}
