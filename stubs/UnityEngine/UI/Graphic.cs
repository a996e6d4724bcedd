// Stand-in for UnityEngine.UI Graphic, Image, RawImage and Text (Unity UI): what they show, kept as data (no rendering);
// a Graphic with raycastTarget is what the EventSystem hits. Text reports an estimated preferred size for the fitters.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public virtual bool raycastTarget
		{
			get { return m_RaycastTarget; }
			set { m_RaycastTarget = value; }
		}

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}
	}

	public class Image : Graphic
	{
		[SerializeField] Sprite m_Sprite;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}
	}

	public class RawImage : Graphic
	{
		[SerializeField] Texture m_Texture;

		public Texture texture
		{
			get { return m_Texture; }
			set { m_Texture = value; }
		}
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = "";
		[SerializeField] int m_FontSize = 14;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}

		/// <summary>No font here: the width is estimated as half the font size per character of the longest line.</summary>
		public virtual float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in m_Text.Split('\n'))
					longest = Math.Max(longest, line.Length);
				return longest * m_FontSize * 0.5f;
			}
		}

		/// <summary>Estimated as 1.15 times the font size per line.</summary>
		public virtual float preferredHeight
		{
			get { return m_Text.Length == 0 ? 0f : m_Text.Split('\n').Length * m_FontSize * 1.15f; }
		}
	}
}
