/*
 * Animates a logo made of squares. Each time scaleCounter reaches scaleLimit, a random square
 * other than the previous pick starts shrinking and is drawn on top, while the previous pick grows
 * back. At speed 0.7 and limit 0.2, a swap happens about every 0.29 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class Logo : MonoBehaviour
    {
    	public Transform[] squares;
    	public bool animated = true;
    	
    	Transform scaleUpTransform;
    	Transform scaleDownTransform;
    	
    	float animationSpeedScale = 0.7f;
    	float scaleCounter = 0.0f;
    	float scaleLimit = 0.2f;
    	
    	void Update()
    	{
    		if (animated)
    		{
    			scaleCounter += Time.deltaTime * animationSpeedScale;
				if (scaleCounter >= scaleLimit)
				{
					scaleCounter = 0.0f;
					SwapSquares();
				}
    			UpdateSquares();
    		}
    	}
    	
    	void UpdateSquares()
    	{
    		if (scaleUpTransform != null)
    		{
    			// The picked square shrinks from 1 to 0.8 during its turn; in the next turn it
    			// grows from 0.8 back to 1, and it is reset to exactly 1 when it leaves.
    			scaleUpTransform.localScale = new Vector3(1f - scaleCounter, 1f - scaleCounter, 1f);
    		}
    		if (scaleDownTransform != null)
    		{
    			scaleDownTransform.localScale = new Vector3(1f - scaleLimit + scaleCounter, 1f - scaleLimit + scaleCounter, 1f);
    		}
    	}
    	
    	void SwapSquares()
    	{
    		if (scaleDownTransform != null)
    		{
    			scaleDownTransform.localScale = new Vector3(1f, 1f, 1f);
		    	scaleDownTransform = null;
    		}
    		if (scaleUpTransform != null)
    		{
		    	scaleDownTransform = scaleUpTransform;
		    	scaleDownTransform.localScale = new Vector3(1f + scaleLimit, 1f + scaleLimit, 1f);
		    	scaleUpTransform = null;
    		}
		    
		    scaleUpTransform = FindScaleUpTransform();
		   	if (scaleUpTransform != null)
		   	{
		   		// Last sibling is drawn last in the UI, so the shrinking square appears above the
		   		// others.
		   		scaleUpTransform.SetAsLastSibling();
		   	}
    	}
    	
    	Transform FindScaleUpTransform()
    	{
    		Transform newScaleUpTransform = null;
    		
    		// Picks repeat until they differ from the square now growing back, so the same square
    		// is not picked twice in a row.
    		do
    		{
    			int ind = Random.Range(0, squares.Length);
			    newScaleUpTransform = squares[ind];
    		}
    		while (newScaleUpTransform == scaleDownTransform);
    		
    		return newScaleUpTransform;
    	}
    }
}
