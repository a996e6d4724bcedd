/*
 * Runs a drag-and-drop round over six named parts in random order. Start fills the pool, stores
 * the resting position and subscribes to the drop event, then SetupNextPart draws a part and
 * SetPart binds it to the target and sprite with the same name. A drop on a target switches on the
 * scene object with that name, snaps the part back and draws the next part. A drop elsewhere eases
 * the part back over 0.3 s in Update. When the pool is empty, the scene's GameCerpadlo is told the
 * round is finished and this object deactivates itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityTools.Easing;
using UnityTools.UI;

namespace Game
{
	public class DraggablePart : RectTransformView
	{
		[SerializeField]
		 Sprite[] partSprites;
		[SerializeField]
		 Image partImage;
		[SerializeField]
		 DragAndDropTarget[] targets;
		[SerializeField]
		 GameObject[] objects;

		/// <summary>
		/// Anchored position captured in Start; the part returns here after every drop.
		/// </summary>
		Vector2 idlePosition;

		/// <summary>
		/// Running return animation, or null when the part is at rest; Update moves the part only
		/// while this is set.
		/// </summary>
		Vector2Easing positionEasing;

		string partId;

		/// <summary>
		/// Part ids not yet shown; each draw removes one, so no part repeats.
		/// </summary>
		List<string> remainingParts;

		public void SetPart(string partId)
		{
			this.partId = partId;

			// Only the target whose name matches stays in the drop object's list, so only that
			// slot accepts the part; if none matches, the previous list is kept.
			for (int i = 0; i < this.targets.Length; i++)
			{
				if (this.targets[i].name == partId)
				{
					this.GetComponent<DragAndDropObject>().dragAndDropTargets = new DragAndDropTarget[] { this.targets[i] };
				}
			}

			Sprite sprite = null;

			for (int i = 0; i < this.partSprites.Length; i++)
			{
				if (this.partSprites[i].name == partId)
				{
					sprite = this.partSprites[i];
				}
			}

			// Fits the sprite inside this rect without changing its aspect ratio. A 200x100 rect
			// and a 400x400 texture give scales 0.5 and 0.25, and the smaller one wins, so the
			// image is 100x100.
			float hScale = this.RectTransformExtension.Width / sprite.texture.width;
			float vScale = this.RectTransformExtension.Height / sprite.texture.height;
			float scale = hScale < vScale ? hScale : vScale;

			this.partImage.sprite = sprite;
			this.partImage.GetComponent<RectTransform>().sizeDelta = new Vector2(sprite.texture.width * scale, sprite.texture.height * scale);
		}

		protected override void Start()
		{
			base.Start();

			remainingParts = new List<string>(new string[] { "00_Rotor", "01_AxialniLozisko", "02_Ucpavky", "03_UlozeniCerpadla", "04_StatorElektromotor", "05_TelesoCerpadla" });

			this.idlePosition = this.RectTransform.anchoredPosition;

			this.GetComponent<DragAndDropObject>().Drop += this.DropHandler;

			this.SetupNextPart();
		}

		void DropHandler(DragAndDropTarget dragAndDropTarget, DragAndDropObject dragAndDropObject)
		{
			if (null != dragAndDropTarget)
			{
				for (int i = 0; i < this.objects.Length; i++)
				{
					if (this.objects[i].name == this.partId)
					{
						this.objects[i].SetActive(true);
					}
				}

				// Snapping back and clearing any easing before the next part is set means the new
				// part starts at rest.
				this.ResetToIdlePosition();
				this.SetupNextPart();
			}
			else
			{
				this.AnimateToIdlePosition();
			}
		}

		void SetupNextPart()
		{
			if (this.remainingParts.Count == 0)
			{
				GameObject.FindObjectOfType<GameCerpadlo>().Finished();
				this.gameObject.SetActive(false);

				return;
			}

			// The int overload excludes the maximum, so every index in the list can be drawn.
			int index = UnityEngine.Random.Range(0, this.remainingParts.Count);
			string next = this.remainingParts[index];
			this.remainingParts.RemoveAt(index);
			this.SetPart(next);
		}

		void ResetToIdlePosition()
		{
			this.positionEasing = null;
			this.RectTransform.anchoredPosition = this.idlePosition;
		}

		void AnimateToIdlePosition()
		{
			this.positionEasing = new Vector2Easing(this.RectTransform.anchoredPosition, this.idlePosition, 0.3f, EasingType.OutCubic);
		}

		void Update()
		{
			if (this.positionEasing != null)
			{
				if (this.positionEasing.Update())
				{
					this.RectTransform.anchoredPosition = this.positionEasing.Value;
				}
				else
				{
					this.positionEasing = null;
				}
			}
		}
	}
}
