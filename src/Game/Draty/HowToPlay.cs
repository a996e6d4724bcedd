/*
 * A scrolling how-to-play screen that redoes its grid layout every frame from the viewport width.
 * With PopupMode set it only hides itself on Close, which lets it sit over a running game;
 * otherwise Close returns to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.DratyGameDraty;
using UnityEngine.EventSystems;

namespace Game.Draty
{
    public class HowToPlay : MonoBehaviour, IBackable
    {
        [SerializeField]
        private RectTransform ViewPort;

        [SerializeField]
        private RectTransform Content;

        [SerializeField]
        private GridLayoutGroup Grid;

        public bool PopupMode {
            get;
            set;
        }

        public void Update(){
            AdjustContentLayout();
        }

        public void Close() {
            if (PopupMode)
                gameObject.SetActive(false);
            else
                GameController.Instance.OpenMenu();
        }

        public bool Back()
        {
            Close();
            return false;
        }

        private void AdjustContentLayout()
        {
            float vpWidth = ViewPort.rect.width;
            // At 1024 px or wider, two columns fit in one row of height cellSize.y + 100;
            // narrower, one column needs two rows and twice the padding.
            if (vpWidth >= 1024)
            {
                Grid.constraintCount = 2;
                Content.sizeDelta = new Vector2(ViewPort.rect.width, Grid.cellSize.y + 100);
            }
            else
            {
                Grid.constraintCount = 1;
                Content.sizeDelta = new Vector2(ViewPort.rect.width, (Grid.cellSize.y * 2) + 200);
            }

            if (vpWidth < 480)
            {
                // Below 480 px the content is scaled down in proportion: a 360 px viewport gives
                // scale 0.75.
                float scale = vpWidth / 480;
                Content.localScale = new Vector3(scale, scale, 1);
            }
            else
            {
                Content.localScale = new Vector3(1, 1, 1);
            }
        }

    }
}
