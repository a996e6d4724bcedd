/*
 * Declares an empty component with no fields or behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class FilterButton : MonoBehaviour
    {
    }
}
