/*
 * Creates two timers with the arguments 1 and 0. The first reports through Elapsed with sender and
 * arguments, and the second through the parameterless Tick. It then schedules a single message
 * with TimerManager.Timeout after 2.
 */
using UnityEngine;
using UnityTools.Timers;


namespace UnityTools.Demo
{
	/// <summary>
	/// Demo pro ovládání časovačů včetně použití tzv. delegátu.
	/// </summary>
    public class DemoTimers : MonoBehaviour
    {
        void Start()
        {
            Timer timer = new Timer(1, 0);
            timer.Elapsed += delegate (object sender, TimerArgs args)
            {
                Debug.Log("Tick 1");
            };
            timer.Start();

            Timer timer2 = new Timer(1, 0);
            timer2.Tick += delegate ()
            {
                Debug.Log("Tick 2");
            };
            timer2.Start();

            TimerManager.Timeout(2, delegate ()
            {
                Debug.Log("TIMEOUT");
            });
        }
    }
}
