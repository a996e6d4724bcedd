/*
 * Base for components that size the content RectTransform to this view. Enabling or UpdateLayout
 * runs AlignLayout only while active, while a change of this rect's size calls it directly.
 * AlignLayout does nothing here and is meant to be overridden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityTools.UI
{
	public class AdaptableContentLayout : RectTransformView
	{
		public RectTransform content;
	    
		public virtual void UpdateLayout()
	    {
	        SetDirty();
	    }
        
	    protected virtual void AlignLayout()
	    {}
        
	    
	    protected override void OnEnable()
	    {
	        base.OnEnable();

	        SetDirty();
	    }
        
	    protected override void OnDisable()
		{
	        LayoutRebuilder.MarkLayoutForRebuild(RectTransform);
			
	        base.OnDisable();
		}

	    protected override void OnRectTransformDimensionsChange()
	    {
	        base.OnRectTransformDimensionsChange();
            
	        AlignLayout();
	    }

	    protected void SetDirty()
	    {
	        // When inactive, nothing is aligned until the next OnEnable or size change.
	        if (!IsActive()) { return; }

	        AlignLayout();
	    }
	}
}
