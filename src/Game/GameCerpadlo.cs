/*
 * Screen flow for the assembly game in three states. Init shows the instructions and the start
 * button, StartButtonHandler swaps them for the assembly area and top panel, and Finished switches
 * to the end state half a second later. The OK button appears only in the end state and leaves
 * through App.Instance.Back.
 */
using UnityEngine;

namespace Game
{
	public class GameCerpadlo : GameView
	{
		[SerializeField]
		GameObject topPanel;
		[SerializeField]
		GameObject startButton;
		[SerializeField]
		GameObject okButton;
		[SerializeField]
		GameObject instructionsPanel;
		[SerializeField]
		GameObject cerpadlo;
		[SerializeField]
		GameObject finishPanel;

		public override void Init()
		{
			this.startButton.SetActive(true);
			this.instructionsPanel.SetActive(true);
			this.okButton.SetActive(false);
			this.cerpadlo.SetActive(false);
			this.topPanel.SetActive(false);
			this.finishPanel.SetActive(false);
		}
		public void Finished()
		{
			// Invoke looks up SetFinished by name, so renaming that method would stop the end
			// state from appearing.
			this.Invoke("SetFinished", .5f);
		}
		public override void Release()
		{
		}

		public void StartButtonHandler()
		{
			this.startButton.SetActive(false);
			this.instructionsPanel.SetActive(false);
			this.okButton.SetActive(false);
			this.cerpadlo.SetActive(true);
			this.topPanel.SetActive(true);
		}

		public void OkButtonHandler()
		{
			App.Instance.Back();
		}

		void Update()
		{
		}

		void SetFinished()
		{
			this.startButton.SetActive(false);
			this.instructionsPanel.SetActive(false);
			this.okButton.SetActive(true);
			this.cerpadlo.SetActive(true);
			this.topPanel.SetActive(true);
			this.finishPanel.SetActive(true);
		}
	}
}
