/*
 * A popup that shows either a hero's stats, with unlock prices while the hero is still locked, or
 * the hero's story. Each Set method builds a string from game data and passes it to SetContent,
 * which shows the panel. The close button and the panel button hide it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_HeroInfo : MonoBehaviour
{
    [SerializeField]
    private Text contentText;
    [SerializeField]
    private Button CloseBtn;
    
    [SerializeField]
    private Button Panel;

    /// <summary>
    /// Spaces are swapped for this no-break character so the Text keeps the padding and does not
    /// wrap a line at it.
    /// </summary>
    public static readonly string no_breaking_space = "\u00A0";

    private void Awake()
    {
        CloseBtn.onClick.AddListener(OnCloseBtnClick);
        Panel.onClick.AddListener(OnCloseBtnClick);
    }
    public void Init()
    {
        Close();
    }
    private void OnCloseBtnClick()
    {
        gameObject.SetActive(false);
    }

    public void SetShowPlayerInfo(int heroId)
    {
        string noUnLoackStr = GetUnLockCondition(heroId);
        string condition = GetAttributeCondition(heroId);
        string outStr = "";
        // An unlocked hero gets an empty unlock string, so only the stat lines are shown.
        if (noUnLoackStr == "")
        {
            outStr = condition;
        }
        else
        {
            outStr = noUnLoackStr + "\n" + condition;
        }
        SetContent(outStr);
    }
    public void SetShowPlayerStory(int HeroId)
    {
        // The two leading spaces indent the story, and SetContent keeps them as no-break spaces.
        SetContent("  " + GetStory(HeroId));
    }


    private string GetUnLockCondition(int heroId)
    {
        string str1 = "";
        if (!SingletonBind<GameData>.Instance.IsUnlockedPlayer(heroId))
        {
            int memory = SingletonFree<GameResources>.Instance.ShopData.Weapons[heroId].MemoryPrice;
            WeaponShopData weaponShopData = SingletonFree<GameResources>.Instance.ShopData.Weapons[heroId];
            // On sale, the gem price drops by SaleOffValue percent and is truncated to an int. For
            // example, a price of 200 at 50 off gives 200 - 100 = 100.
            int price = weaponShopData.IsSaleOff ? (int)(weaponShopData.GemPrice_Premium - weaponShopData.SaleOffValue * 0.01f * weaponShopData.GemPrice_Premium) : weaponShopData.GemPrice_Premium;

            str1 = "解锁条件:   \n" + memory + " 记忆碎片 或 " + price + "水晶";
        }
        return str1;
    }

    private string GetAttributeCondition(int heroId)
    {
        PlayerData data = SingletonBind<GameData>.Instance.GetAllPlayer(heroId);
        float HP;
        float Damge;
        int HPlv = 1, DamgeLv = 1;
        if (!SingletonBind<GameData>.Instance.IsUnlockedPlayer(heroId))
        {
            PlayerLevelInfo info = data.GetLevel(1);
            HP = info.Hp;
            Damge = info.Damage;
        }
        else
        {
            HP = data.CurrentHP;
            Damge = data.CurrentDamage;
            HPlv = data.CurrentHPLevel; DamgeLv = data.CurrentDamageLevel;
        }
        return "血量:  " + HP + "   等级:" + HPlv + "\n伤害:   " + Damge + "   等级:" + DamgeLv;
    }

    private string GetStory(int heroId)
    {
        PlayerData data = SingletonBind<GameData>.Instance.GetAllPlayer(heroId);
        Debug.Log("角色ID:   " + heroId + "     " + data.name);
        return data.Story;
    }


    public void SetContent(string str)
    {
        // Every space is replaced, including the spaces inside the labels.
        str = str.Replace(" ", no_breaking_space);
        contentText.text = str;
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
