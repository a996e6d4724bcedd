/*
 * Sets the turbine animation speed from game progress, starting it paused, and activates the para
 * object once the speed exceeds 0.8.
 */
using UnityEngine;
using UnityTools.Utils;


namespace Game
{
    public class TurbinaGameAnimation : MonoBehaviour
    {
        [SerializeField]
        GameObject para = null;

        [SerializeField]
        Animator animator = null;

        public void SetAnimationSpeed(float speed)
        {
            animator.speed = speed;

            // Only ever activates para; nothing here hides it again.
            if (!para.activeSelf && speed > 0.8f)
            {
                para.SetActive(true);
            }
        }

        private void Start()
        {
            animator.speed = 0f;
        }
    }
}
