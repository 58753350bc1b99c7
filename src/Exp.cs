/*
 * An experience pickup that reuses Coin's motion and pooling, but on collection adds Value to
 * level progress, session Exp and the per-map total, and adds each again when the current level is
 * at least 19 and PrefData.CountBonusEXP isn't 1.
 */
using PathologicalGames;
using UnityEngine;

public class Exp : Coin
{
    public override void CollectCoin()
    {
        EventDispatcher.Dispatch(EventKey.OnCollectExp, Value);
        if (!_canCollect) return;
        PoolManager.Pools["IT"].Despawn(transform);

        GameData.Instance.AddPlayerExpLvProgress(Value);
        GameController.Instance.Exp += Value;
        SoundController.PlaySoundEffect(SoundController.Instance.HitCoin);

        transform.SetParent(ItemManager.Instance.transform);
        GameController.Instance.AllExpCollectedOneMap += Value;

        BonusEXPTitle();
    }

    void BonusEXPTitle()
    {
        if (PrefData.CountBonusEXP != 1)
        {
            if (GameData.Instance.GetCurrentLevel() >= 19)
            {
                GameData.Instance.AddPlayerExpLvProgress(Value);
                GameController.Instance.Exp += Value;
                GameController.Instance.AllExpCollectedOneMap += Value;
            }
        }
    }
}
