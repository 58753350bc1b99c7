/*
 * Replaces the buff slot machine with a single in-game reward. On enable it rolls a reward from
 * GameData and shows its icon, scaled to a 28-pixel width, together with its amount. A tap while
 * active plays a rewarded video. A successful watch grants the reward once, marks the object
 * watched and plays the deactivate animation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class TVRewardOB : TVRNGOB
{
    [SerializeField] private GameObject iconRewardType, count;
    RewardInGameData.GiftType GiftType;
    private float value;
    int index;
    /// <summary>
    /// Target icon width in sprite pixels. A 56-pixel sprite gives ratio 2 and a scale of 0.5.
    /// </summary>
    private float width = 28;

    protected virtual void OnEnable() {
        _ani.Play(NormalName);
        
        _watched = false;
        int id = SingletonBind<GameData>.Instance.CurrentPlayer.ID;

        PlayerDatas playerdata =
            SingletonFree<GameResources>.Instance.PlayerDatas;

        RewardInGameData.GiftType unEqualType = RewardInGameData.GiftType.UsingHeroFragment;
        Sprite icon;

        // Rerolls so that test players never receive UsingHeroFragment.
        do
        {
            (GiftType, value, index) = SingletonBind<GameData>.Instance.GetReward();
        } while (GiftType == unEqualType && GameController.IsTestPlayer);

        icon = SingletonBind<GameData>.Instance.RewardIG.IconRewardType[index];

        // A hero fragment reward shows the current player's memory sprite instead of the table
        // icon.
        if (GiftType == unEqualType) icon = playerdata.GetSpriteMemory(id);

        iconRewardType.GetComponent<SpriteRenderer>().sprite = icon;
        OnSetSprite(icon);
        // SoulDrop shows an "x" prefix, such as "x2"; other rewards show the bare value.
        count.GetComponent<TextMeshPro>().text = GiftType == RewardInGameData.GiftType.SoulDrop ? "x" + value.ToString() : value.ToString();
    }

    /// <summary>
    /// Overrides the slot-machine tap: a rewarded video grants the reward shown.
    /// </summary>
    protected override IEnumerator OnTap()
    {
        Global.Instance.ShowRewardedVideo(OnWatchVideoComplete);
        yield return null;
    }

    void OnWatchVideoComplete(bool result)
    {
        // A failed or skipped video leaves the reward unclaimed and still tappable.
        if (result)
        {
            SolvedRewardInGame(GiftType, value);
            _watched = true;
            _ani.Play(DeactiveName);
            _actived = false;
        }
    }

    void SolvedRewardInGame(RewardInGameData.GiftType GiftType, float value, float multi = 1f)
    {
        // Convert.ToInt32 rounds to the nearest integer, with ties going to even, so 2.5 becomes
        // 2.
        int param = System.Convert.ToInt32(value * multi);
        switch (GiftType)
        {
            case RewardInGameData.GiftType.Soul:
                PrefData.UpdateSoul(param);
                break;

            case RewardInGameData.GiftType.Gem:
                PrefData.UpdateGem(param);
                break;

            case RewardInGameData.GiftType.UsingHeroFragment:
                PrefData.UpdateMemory(SingletonBind<GameData>.Instance.CurrentPlayer.ID, param);
                break;

            case RewardInGameData.GiftType.SoulDrop:
                GameController.Instance.IsDoubleSoul = true;
                break;

            case RewardInGameData.GiftType.HealthKit:
                // Only a multiplier of 2 adds one extra item; within this class the method is
                // always called with the default of 1.
                param += (multi == 2) ? 1 : 0;
                GameData.AddNumberItem(ItemGameType.Hp, param);
                break;

            case RewardInGameData.GiftType.Shield:
                param += (multi == 2) ? 1 : 0;
                GameData.AddNumberItem(ItemGameType.Arrmor, param);
                break;

            case RewardInGameData.GiftType.Sword:
                param += (multi == 2) ? 1 : 0;
                GameData.AddNumberItem(ItemGameType.Dam, param);
                break;

            case RewardInGameData.GiftType.RandomHeroFragment:
                for (int i = 0; i < param; i++)
                {
                    // The integer Range excludes its upper bound, so each fragment goes to a hero
                    // from 0 to 6, and repeats are possible.
                    int indexHero = Random.Range(0, 7);

                    PrefData.UpdateMemory(indexHero, 1);
                }
                break;
        }

        // Refreshes the HP button after any reward is granted.
        GamePage.Instance.RestHpBtn();
    }


    [ContextMenu("Set img")]
    void OnSetSprite(Sprite sprite)
    {
        float ratio = sprite.rect.size.x / width;
        SpriteRenderer s = iconRewardType.GetComponent<SpriteRenderer>();
        s.sprite = sprite;
        s.transform.localScale = Vector3.one / ratio;
    }
}
