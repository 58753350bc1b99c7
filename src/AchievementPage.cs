/*
 * Builds the achievement list: CreateItem empties the container and adds ten item prefabs, each
 * bound to a config asset from Resources, and both back actions play a tap sound and hide the
 * page.
 */
using UnityEngine;
using UnityEngine.UI;


public class AchievementPage : PageBase
{
    public GameObject ItemAchi;
    public Transform ContentAchievement;
    public void CreateItem()
    {
        RemoveAllChild(ContentAchievement, 0);
        for (int i = 0; i < 10; i++)
        {
            GameObject obj = Instantiate(ItemAchi, ContentAchievement);
            SettingItem(obj.gameObject, i);
        }
    }

    /// <summary>
    /// Loop index 0 maps to asset Achievement/ItemAchi1 and Id 1; each asset must exist, and its
    /// TypeItems, Sprites and Numbers lists need at least one entry, since only index 0 is shown.
    /// </summary>
    void SettingItem(GameObject obj,int id)
    {
       ItemAchievement iai = obj.GetComponent<ItemAchievement>();
        int dataId = id+1;
        ItemAchieConfig itemAchieConfig = Resources.Load<ItemAchieConfig>("Achievement/ItemAchi" + dataId);
        iai.Data = itemAchieConfig;
        iai.Id = dataId;
        iai.TxtInfo.text = iai.Data.AchiSetting.Infos;
        iai.TxtTitle.text = iai.Data.AchiSetting.Title;
        iai.TypeItem = iai.Data.AchiSetting.TypeItems[0];
        iai.ImgIcon.sprite = iai.Data.AchiSetting.Sprites[0];
        iai.TxtValue.text = iai.Data.AchiSetting.Numbers[0].ToString();
        iai.TypeAchi = iai.Data.AchiSetting.TypeAchi;
    }
    public void ButtonBackClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        Hide();
    }

    public override void OnBackButtonClick()
    {
        ButtonBackClick();
    }
    /// <summary>
    /// DestroyImmediate detaches each child at once, so with index 0 the next child moves into slot
    /// 0 and the loop empties the transform.
    /// </summary>
    public void RemoveAllChild(Transform t,int index)
    {
        var children = t.childCount;
        for (int i = 0; i < children; i++)
        {
            DestroyImmediate(t.GetChild(index).gameObject);
        }

    }


}
