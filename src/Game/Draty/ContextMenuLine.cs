/*
 * Context menu panel for one Line. Assigning Line fills the three texts, the remove handler
 * deletes the line, and removal or any click on the panel closes all menus through the game GUI.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.Draty
{
	public class ContextMenuLine : MonoBehaviour, IPointerClickHandler
	{
		private Line line;

		[SerializeField]
		private Text descriptionText;
		[SerializeField]
		private Text pricePerKmText;
		[SerializeField]
		private Text priceText;

		public Line Line
		{
			get
			{
				return (line);
			}
			set
			{
				line = value;

				// "#,##0" with the Czech culture rounds to whole numbers and groups thousands, so
				// 12345.6 is shown as 12 346.
				CultureInfo ci = new CultureInfo("cs-CZ");
				pricePerKmText.text = "Jednotková cena: " + value.PricePerKm.ToString("#,##0", ci) + " kred./km";
				priceText.text = "Cena úseku: " + value.Price.ToString("#,##0", ci) + " kreditů";
				descriptionText.text = line.Description;
			}
		}

		public void RemoveLineBtnHandler()
		{
			this.line.Remove();
			this.Close();
		}

		public void Close()
		{
			GameController.Instance.Gui.CloseMenus();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			this.Close();
		}
	}
}
