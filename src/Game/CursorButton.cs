/*
 * Swaps the system cursor to a custom texture while the pointer hovers this UI element, and
 * restores the default cursor when it leaves. Both handlers act only when a texture is assigned
 * and the app runs as a Windows or WebGL player or in the Windows or macOS editor.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game
{
	public class CursorButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		
		[SerializeField] private Texture2D cursorTexture;
		[SerializeField] private CursorMode cursorMode = CursorMode.Auto;
		[SerializeField] private Vector2 hotSpot = Vector2.zero;

		
		public void OnPointerEnter(PointerEventData pointerData)
		{
			if (this.IsValidCursor)
			{
				Cursor.SetCursor(cursorTexture, hotSpot, cursorMode);
			}
		}
		
		
		public void OnPointerExit(PointerEventData pointerData)
		{
			if (this.IsValidCursor)
			{
				// A null texture restores the platform default cursor.
				Cursor.SetCursor(null, Vector2.zero, cursorMode);
			}
		}
		


		private bool IsValidCursor
		{
			get { return cursorTexture != null && this.IsDesktop == true; }
		}
		
		private bool IsDesktop
		{
			get { return Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WebGLPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor; }
		}
		
	}
}
