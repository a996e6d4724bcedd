/*
 * Loading overlay faded through its CanvasGroup alpha. Show and Hide cancel any running fade, set
 * the start alpha, and either jump straight to the end value for zero time or start a FloatEasing
 * that Update applies each frame. When a hide fade ends, the object is deactivated.
 */
using UnityEngine;
using UnityTools.Easing;

namespace Game
{
	public class Preloader : MonoBehaviour
	{
		public bool CustomHideFlag { get; set; }
	
		FloatEasing alphaEasing;
		CanvasGroup canvasGroup;
		bool showing;
		
		public void Show(float time)
		{
			Debug.Log("Show preloader");
			
			// Cleared on every Show, so App's scene loader hides the preloader unless the flag is
			// set again after this call.
			CustomHideFlag = false;
			CanvasGroup.alpha = 0.0f;
			alphaEasing = null;
			gameObject.SetActive(true);
			showing = true;
			if (time <= 0.0f)
			{
				CanvasGroup.alpha = 1.0f;
			}
			else
			{
				alphaEasing = new FloatEasing(0.0f, 1.0f, time);
			}
		}
		
		public void Hide(float time)
		{
			Debug.Log("Hide preloader");
			
			CanvasGroup.alpha = 1.0f;
			alphaEasing = null;
			// Hide activates the object first because Update must keep running for a timed
			// fade-out to finish.
			gameObject.SetActive(true);
			showing = false;
			if (time <= 0.0f)
			{
				CanvasGroup.alpha = 0.0f;
				gameObject.SetActive(false);
			}
			else
			{
				alphaEasing = new FloatEasing(1.0f, 0.0f, time);
			}
		}
		
		public CanvasGroup CanvasGroup
		{
			get
			{
				if (canvasGroup == null)
				{
					canvasGroup = GetComponent<CanvasGroup>();
				}
				return canvasGroup;
			}
		}
		
		void Update()
		{
			if (alphaEasing != null)
			{
				if (alphaEasing.Update())
				{
					// The canvasGroup field is filled here, since Show and Hide read the
					// CanvasGroup property before creating any easing.
					canvasGroup.alpha = alphaEasing.Value;
				}
				else
				{
					alphaEasing = null;
					if (!showing)
					{
						gameObject.SetActive(false);
					}
				}
			}
		}
	}
}
