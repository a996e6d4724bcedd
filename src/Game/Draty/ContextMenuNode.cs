/*
 * Context menu panel for one Node. Assigning Node shows the node's price and description, and
 * shows the remove and transformator buttons only when the node allows those actions. Each button
 * handler acts on the node and then closes all menus, and so does a click anywhere on the panel.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.Draty
{
	public class ContextMenuNode : MonoBehaviour, IPointerClickHandler
	{
		private Node node;

		[SerializeField]
		private Text descriptionText;
		[SerializeField]
		private Text priceText;
		[SerializeField]
		private Button removeNodeBtn;
		[SerializeField]
		private Button switchToTransformatorBtn;

		public Node Node
		{
			get
			{
				return (node);
			}
			set
			{
				node = value;

				priceText.text = "Cena: " + value.Price.ToString("#,##0", new CultureInfo("cs-CZ")) + " kreditů";
				descriptionText.text = node.Description;

				// The buttons are hidden rather than disabled, so an unavailable action does not
				// appear at all.
				switchToTransformatorBtn.gameObject.SetActive(node.SwitchableToTransformator);
				removeNodeBtn.gameObject.SetActive(node.Removeable);
			}
		}

		public void RemoveNodeBtnHandler()
		{
			this.node.Remove();
			this.Close();
		}

		public void SwitchToTransformatorBtnHandler()
		{
			this.node.ReplaceWithTransformator();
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
