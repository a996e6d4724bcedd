/*
 * Main menu for Draty. The public methods pass the level, how-to-play and top-score choices to
 * GameController, and Update recomputes the title layout every frame.
 */
using UnityEngine;

namespace Game.Draty
{
	public class DratyMenu : MonoBehaviour
	{
		[SerializeField]
		private RectTransform titleBG;
		[SerializeField]
		private RectTransform title;
		[SerializeField]
		private RectTransform subTitle;

		public void OpenLevel(string gamePlanId)
		{
			GameController.Instance.InitGame(gamePlanId);
		}
		public void HowToPlay()
		{
			GameController.Instance.OpenHowToPlay();
		}
		public void TopScore()
		{
			GameController.Instance.OpenTopScore();
		}

		void Update()
		{
			float width = this.transform.GetComponent<RectTransform>().rect.width;

			int offset = 0;
			// Below 600 units of width, the background's left edge moves 300 units further left
			// and the title's left edge moves 300 units right.
			if (width < 600f)
			{
				offset = 300;
			}
			this.titleBG.offsetMin = new Vector2(-offset, this.titleBG.offsetMin.y);
			this.title.offsetMin = new Vector2(offset + 10, this.title.offsetMin.y);
			// The background is 20 taller than the title, and the subtitle's centre sits 5 below
			// it. A title of 60 and a subtitle of 30 give a background of 80 and a subtitle y of
			// -(80+15+5) = -100.
			this.titleBG.sizeDelta = new Vector2(this.titleBG.sizeDelta.x, this.title.sizeDelta.y + 20);
			this.subTitle.anchoredPosition = new Vector2(this.subTitle.anchoredPosition.x,
				-(this.titleBG.sizeDelta.y + this.subTitle.sizeDelta.y / 2.0f + 5));
		}
	}
}
