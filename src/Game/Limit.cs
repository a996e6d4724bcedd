/*
 * A plain mutable min/max pair of floats. The constructor does not check that min is at most max.
 */
using UnityEngine;

namespace Game
{
    public class Limit
    {
        public Limit(float min = 0f, float max = 0f)
        {
            Min = min;
            Max = max;
        }

        public float Min { get; set; }

        public float Max { get; set; }
    }
}
