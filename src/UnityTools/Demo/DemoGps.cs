/*
 * Logs the value Gps.Distance returns for two points built from pairs of decimal coordinates.
 */
using UnityEngine;


namespace UnityTools.Demo
{
    public class DemoGps : MonoBehaviour
    {
        void Start()
        {
            Gps a = new Gps(49.418871200000, 14.650280000000);
            Gps b = new Gps(49.388463800000, 14.677798600000);

            double distance = a.Distance(b);
            Debug.Log(distance);
        }
    }
}
