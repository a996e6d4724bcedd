/*
 * Supplies fixed label colors for four categories: content, navigation, game and completed game.
 * Each category has a panel, a line and an anchor shade.
 */
using UnityEngine;

namespace Game
{
    public class LocationPointColors
    {
        /// <summary>
        /// Color32 byte channels convert implicitly to Color in the 0–1 range; every entry uses a
        /// full-opacity last byte.
        /// </summary>
        public static Color ContentPanel = new Color32(0xea, 0x6a, 0x69, 0xff);
        public static Color ContentLine = new Color32(0xcf, 0x4a, 0x5d, 0xff);
        public static Color ContentAnchor = new Color32(0xa8, 0x2a, 0x38, 0xff);

        public static Color NavigationPanel = new Color32(0x69, 0xaa, 0xea, 0xff);
        public static Color NavigationLine = new Color32(0x4a, 0x8d, 0xcf, 0xff);
        public static Color NavigationAnchor = new Color32(0x2a, 0x6f, 0xa8, 0xff);

        public static Color GamePanel = new Color32(0x97, 0xc8, 0x63, 0xff);
        public static Color GameLine = new Color32(0x6e, 0xa6, 0x3a, 0xff);
        public static Color GameAnchor = new Color32(0x42, 0x73, 0x16, 0xff);

		public static Color CompletedGamePanel = new Color32(0x88, 0xa9, 0x00, 0xff);
		public static Color CompletedGameLine = new Color32(0x7f, 0x9b, 0x00, 0xff);
		public static Color CompletedGameAnchor = new Color32(0x7f, 0x9b, 0x00, 0xff);
    }
}
