/*
 * Shows one button per scene in the app's scene history, labelled with localized scene names. A
 * click pops history entries and loads the chosen scene. The panel is deactivated on phones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityTools.Core;
using UnityTools.UI;
using UnityEngine.UI;

namespace Game
{
	public class NavigationPanel : MonoBehaviour
	{
		public NavigationPanelButton[] buttons;

		public GameObject[] separators;
		private List<string> scenes;

		public void ButtonClickHandler(int buttonIndex)
		{
			FilterPanel.FilterPanelOpened = false;
			string sceneName = string.Empty;

			if (buttonIndex >= 0 && buttonIndex < scenes.Count)
			{
				sceneName = scenes[buttonIndex];
			}

			if (string.IsNullOrEmpty(sceneName))
			{
				return;
			}

			// With 4 scenes, clicking index 1 pops 3 entries and then loads scenes[1]; popping
			// stops early if the history is already empty.
			int popSceneCount = scenes.Count - buttonIndex;

			for (int i = 0; i < popSceneCount; i++)
			{
				if (App.Instance.ScenesHistory.Count > 0)
				{
					App.Instance.ScenesHistory.Pop();
				}
			}
			App.Instance.LoadScene(sceneName, false);
		}

		public void Awake()
		{
			if (App.Phone)
			{
				this.gameObject.SetActive(false);
			}
		}

		public void Start()
		{
			List<string> scenes = new List<string>(App.Instance.ScenesHistory.ToArray());
			// Reversed so that index 0 is the entry ToArray lists last; ButtonClickHandler uses
			// the same indexes.
			scenes.Reverse();
			SetScenes(scenes);
		}

		public void SetScenes(List<string> scenes)
		{
			this.scenes = scenes;

			for (int i = 0; i < buttons.Length; i++)
			{
				if (i < scenes.Count)
				{
					buttons[i].gameObject.SetActive(true);
					buttons[i].Text = Locale.GetString("SceneName." + scenes[i]);
				}
				else
				{
					buttons[i].gameObject.SetActive(false);
					buttons[i].Text = string.Empty;
				}
			}

			for (int i = 0; i < separators.Length; i++)
			{
				// Separators sit between visible buttons: with 3 scenes, only separators 0 and 1
				// show.
				separators[i].gameObject.SetActive((i < scenes.Count - 1));
			}
		}
	}
}
