using UnityEngine;
using UnityEngine.UI;
using UnityTools.Core;
using UnityTools.UI;

namespace Game
{
	/// <summary>
	/// Shows a message with one button. An optional callback is invoked once when the popup closes.
	/// </summary>
	public class Popup : MonoBehaviour
	{
		[SerializeField]
		private Text messageText;

		[SerializeField]
		private Text buttonText;

		private CloseCallbackDelegate closeCallbackHandler;

		public void CloseHandler()
		{
			gameObject.SetActive(false);
			if(closeCallbackHandler != null)
            {
				// The callback is cleared before it is invoked, so a callback that reopens the
				// popup with a new handler keeps that handler.
				CloseCallbackDelegate callback = closeCallbackHandler;
				closeCallbackHandler = null;
				callback();
            }
		}

        public void Open(string message, string button = "", CloseCallbackDelegate closeCallbackHandler = null)
		{
			buttonText.text = "ZAVŘÍT";
			if(!string.IsNullOrEmpty(button))
            {
				buttonText.text = button;
            }
			// Messages are displayed in lower case, and the object is activated before the layout
			// is recalculated for the new text.
			messageText.text = message.ToLower();
			this.gameObject.SetActive(true);
			GetComponentInChildren<VerticalLayoutAlign>().UpdateLayout();
			this.closeCallbackHandler = closeCallbackHandler;
        }
	}
}
