/*
 * Sizes content so that it fully covers this rect at the fixed width-to-height ratio
 * contentSizeRatio. The overflowing side runs past the rect's edges.
 */
using UnityEngine;

namespace UnityTools.UI
{
	public class CoverContentLayout : AdaptableContentLayout
	{
		public float contentSizeRatio;
        
	    protected override void AlignLayout()
	    {
	        base.AlignLayout();

	        if (content == null)
	        {
	            return;
	        }

	        if (contentSizeRatio == 0)
	        {
	            return;
	        }

	        float width = RectTransform.rect.width;
	        float height = RectTransform.rect.height;

	        if (height == 0)
	        {
	            return;
	        }

	        float RectSizeRatio = width / height;

	        // Example: a 100x200 rect (ratio 0.5) with contentSizeRatio 2 gets sizeDelta 400x200,
	        // so the heights match; a wider rect matches its width instead.
	        if (RectSizeRatio < contentSizeRatio)
	        {
	            content.sizeDelta = new Vector2(height * contentSizeRatio, height);
	        }
	        else
	        {
	            content.sizeDelta = new Vector2(width, width * (1 / contentSizeRatio));
	        }
	    }
	}

}
