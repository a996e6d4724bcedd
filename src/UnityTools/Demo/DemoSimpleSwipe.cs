/*
 * Adds three PhotoFrame pages to the assigned Swipe, each one initialized with an image path under
 * the streaming assets folder. Each path is turned into a file URL by adding the scheme when it is
 * missing, so every frame gets a URL-form string.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityTools;
using UnityTools.Timers;
using UnityTools.UI;


namespace UnityTools.Demo
{
	/// <summary>
	/// Demo pro implementaci Swipe prostřednictvím jejího pluginu do Unity.
	/// </summary>
    public class DemoSimpleSwipe : MonoBehaviour
    {

        /// <summary>
        /// Must be assigned in the inspector, because Start uses it without a null check.
        /// </summary>
        public Swipe swipe;

        void Start()
        {
            string localImage1 = System.IO.Path.Combine(Application.streamingAssetsPath, "Images/image_1.jpg");
            if (!localImage1.ToLower().StartsWith("file://"))
            {
                localImage1 = "file://" + localImage1;
            }

            // Frames are added in the order the images are listed, 1 to 3.
            PhotoFrame frame1 = swipe.AddFrame<PhotoFrame>();
            frame1.Init(localImage1);

            string localImage2 = System.IO.Path.Combine(Application.streamingAssetsPath, "Images/image_2.jpg");
            if (!localImage2.ToLower().StartsWith("file://"))
            {
                localImage2 = "file://" + localImage2;
            }

            PhotoFrame frame2 = swipe.AddFrame<PhotoFrame>();
            frame2.Init(localImage2);

            string localImage3 = System.IO.Path.Combine(Application.streamingAssetsPath, "Images/image_3.jpg");
            if (!localImage3.ToLower().StartsWith("file://"))
            {
                localImage3 = "file://" + localImage3;
            }

            PhotoFrame frame3 = swipe.AddFrame<PhotoFrame>();
            frame3.Init(localImage3);
        }
    }
}
