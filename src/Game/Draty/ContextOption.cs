/*
 * Base for context-menu options. Start finds the nearest Node upward, so Node stays null until
 * then.
 */
using UnityEngine;

namespace Game.Draty
{
    public abstract class ContextOption : MonoBehaviour
    {
        protected ContextOption()
        {
        }

        public Node Node { get; private set; }

        public void Start()
        {
            // get node
            Node = gameObject.GetComponentInParent<Node>();
        }

        
    }
}
