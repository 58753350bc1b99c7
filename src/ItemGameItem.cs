/*
 * Shows one in-game item's icon and owned count, and fades a block overlay over it when the item
 * cannot be used. Init binds the shop data and must run before the object is enabled. OnEnable and
 * OnClick both refresh the count and the overlay. A gift item, or one GameData says cannot be
 * used, sends the player to the shop instead.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;


    public class ItemGameItem : MonoBehaviour
    {
        public int IndexItem;
        public Text TxtTime;
        public Image Render;

        public ItemShopData Data;
        public Image ImgBlock;

        public void Init(ItemShopData data, int index)
        {
            Data = data;
            Render.sprite = data.Icon;
            name = data.Type.ToString();
            TxtTime.text = "x" + GameData.GetNumberItem(data.Type);
        }

        private void OnEnable()
        {
            var numberItem = GameData.GetNumberItem(Data.Type);
            TxtTime.text = "x" + numberItem;

            GameController.SetItem(Data.Type);
            var color = ImgBlock.color;
            // SetItem's boolean result decides the overlay: alpha 0 leaves the item clear, and 0.7
            // dims it.
            color.a = GameController.SetItem(Data.Type) ? 0 : 0.7f;

            // Hp ignores SetItem and goes only by the owned count: a count of 0 gives alpha 0.7,
            // and a count of 1 or more gives 0.
            if (Data.Type == ItemGameType.Hp)
            {
                color.a = numberItem > 0 ? 0 : 0.7f;
            }

            ImgBlock.color = color;
        }

        /// <summary>
        /// Click into this item
        /// </summary>
        public void OnClick()
        {
            // Show shop when we don't send the items
            if (Data.UseType == UseType.Gift || !GameData.CanUseItem(Data.Type))
            {
                PageManager.Instance.StartPage.ButtonShopClick(4);
                return;
            }


            var numberItem = GameData.GetNumberItem(Data.Type);
            var color = ImgBlock.color;
            // This is the same overlay rule as OnEnable, so a click leaves the overlay matching
            // the item's current state.
            color.a = GameController.SetItem(Data.Type) ? 0 : 0.7f;
            
            if (Data.Type == ItemGameType.Hp)
            {
                color.a = numberItem > 0 ? 0 : 0.7f;
            }

            ImgBlock.color = color;
        }
    }
