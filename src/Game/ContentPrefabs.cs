/*
 * Exposes an inspector-filled array of ContentBase prefabs on a scene object.
 */
using UnityEngine;

namespace Game
{
    public class ContentPrefabs : MonoBehaviour
    {
        public ContentBase[] prefabs;
    }
}
