/*
 * On desktop, swaps the sibling Image's sprite for the desktop sprite in Awake; on mobile the
 * image keeps its existing sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class ControlImage : MonoBehaviour
    {
    	[SerializeField] private Sprite desktop;
    	
    	public void Awake()
    	{
    		if (App.Desktop)
	    	{
	    		GetComponent<Image>().sprite = desktop;
	    	}
    	}
    }
}
