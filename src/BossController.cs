/*
 * Drives a boss enemy from stat setup to death. BuildStat fills stats from the boss table, and
 * StartBoss shows the HP bar and starts the appear and attack coroutines. HitDam passes damage to
 * the base enemy and refreshes the bar. EnemyDie runs ExplosiveBoss, which flashes and explodes
 * the sprite, spawns soul coins and exp orbs, and ends in DelayRemoveBoss. Every step runs as a
 * coroutine on this component, so StopAllCoroutines (used by StopAttack and EnemyDie) cancels
 * attacks and reward spawning alike.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BossController : Enemy
{
    [SerializeField]
    private BossType bossType;

    /// <summary>
    /// While false, HitDam ignores all damage; StartBoss clears it, and only the callback passed to
    /// ResetHpBarBoss sets it again.
    /// </summary>
    public bool CanHitDam;

    public float CritRate { get; protected set; }
    public int BossIndex;
    public Transform Center;

    public EnemyAnimation AniControl;

    [SerializeField]
    protected LayerMask GroundCheck;
    [SerializeField]
    protected LayerMask PlayerCheck;

    public BossType BossType
    {
        get
        {
            return bossType;
        }
    }

    private bool _isLoaded = false;

    /// <summary>
    /// Dark grey written into the shader's _Black property during hit and death flashes; each flash
    /// tweens from black to this colour and back.
    /// </summary>
    protected Color _hitColor = new Color(0.3f, 0.3f, 0.3f, 1f);

    public enum AttackAction
    {
        None = 0,
        Attack1 = 1,
        Attack2 = 2,
        Attack3 = 3
    }

    /// <summary>
    /// Copies the row for this boss type and level from GameData and multiplies every stat by
    /// scale. Score is truncated, so 101 at scale 0.5 gives 50. CurrentHp is reset to the scaled
    /// MaxHP last. An out-of-range BossType or levelIndex makes the list indexer throw.
    /// </summary>
    public override void BuildStat(int levelIndex = 0, float scale = 1)
    {
        var bossData = SingletonBind<GameData>.Instance.BossData.Bosses[(int)BossType].Data[levelIndex];
        HpBase = bossData.Hp * scale;
        MaxHP = bossData.Hp * scale;
        Armor = bossData.Armor * scale;
        CritRate = bossData.Crit * scale;
        Damage1 = bossData.Damage1 * scale;
        Damage2 = bossData.Damage2 * scale;
        DropSoul = bossData.DropSoul * scale;
        Knockdown_P = bossData.Knockdown_P * scale;
        Knockdown_H = bossData.Knockdown_H * scale;
        Score = (int)(bossData.Score * scale);
        Soul_V1 = bossData.Soul_V1 * scale;
        Soul_V2 = bossData.Soul_V2 * scale;
        Soul_X1 = bossData.Soul_X1 * scale;
        Soul_X2 = bossData.Soul_X2 * scale;
        CurrentHp = MaxHP;
    }

    /// <summary>
    /// Does nothing outside active play. Otherwise it shows the boss HP bar and resets the shader
    /// tint to black. It then blocks damage until ResetHpBarBoss invokes its callback (duration and
    /// delay are passed through to it) and starts the appear coroutine.
    /// </summary>
    public virtual void StartBoss(float duration = 3.3f, float delay = 2f)
    {
        if (!GameController.IsPlaying)
        {
            return;
        }
        PageManager.Instance.GamePage.BossHp.SetActive(true);

        if (AniControl != null)
        {
            AniControl.Render.material.SetColor("_Black", Color.black);
        }

        _isLoaded = true;
        CanHitDam = false;
        PageManager.Instance.GamePage.ResetHpBarBoss(0, () =>
        {
            CanHitDam = true;
        }, duration, delay);

        StartCoroutine(RunAppearAnimation());
    }


    /// <summary>
    /// The base version flags the boss as updating in GamePage and starts attacking at once; it
    /// finishes after one frame.
    /// </summary>
    public virtual IEnumerator RunAppearAnimation()
    {
        GamePage.IsBossUpdate = true;
        StartAttack();
        yield return null;
    }

    /// <summary>
    /// Stopping first keeps a single Attack loop running, but it cancels every coroutine on this
    /// component, not just the attack.
    /// </summary>
    public virtual void StartAttack()
    {
        StopAttack();
        StartCoroutine(Attack());
    }

    public virtual void StopAttack()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Hides the boss HP bar whenever the boss is disabled; any exception from reaching the page is
    /// caught and ignored.
    /// </summary>
    protected override void OnDisable()
    {
        try
        {
            PageManager.Instance.GamePage.BossHp.SetActive(false);
        }
        catch (System.Exception)
        {
        }
    }

    public virtual IEnumerator Attack()
    {
        return null;
    }

    /// <summary>
    /// Damage is dropped while CanHitDam is false or the boss is dead. Otherwise the base enemy
    /// applies it, and the HP bar is set to CurrentHp / MaxHP (300 / 1200 gives 0.25). A floating
    /// number then shows the raw dam truncated and negated, so 37.8 shows as -37.
    /// </summary>
    public override void HitDam(float dam, bool backDam, bool isUltimate = false)
    {
        if (!CanHitDam)
        {
            return;
        }
        if (IsLive)
        {
            base.HitDam(dam, backDam, isUltimate);
            PageManager.Instance.GamePage.UpdateHpBoss(CurrentHp / MaxHP);
            ItemManager.Instance.SpawnHpUp(transform.position + HpbarPosition, -(int)dam);
        }
    }

    /// <summary>
    /// Stops the attack coroutines, then starts the explosion only when the object is active,
    /// because Unity cannot start a coroutine on an inactive object. Boss-chapter exp is awarded
    /// either way, and Adventure mode also raises KillBossSurvivor.
    /// </summary>
    public override void EnemyDie(DieType dieType = DieType.OutofBlood)
    {
        StopAllCoroutines();
        if (gameObject.activeInHierarchy)
            StartCoroutine(ExplosiveBoss());
        SingletonBind<GameData>.Instance.AddPlayerExpLvProgress(GameData.ExpRewardType.BossChapter);

        if (GameController.PlayMode == PlayMode.Adventure)
            EventDispatcher.Dispatch(EventKey.KillBossSurvivor);
    }

    /// <summary>
    /// Flashes the sprite and spawns 20 explosion effects within 2 units of Center, waiting 0.1–0.3
    /// s between them (about 2–6 s in total). It then spawns soul rewards in Adventure and Classic
    /// modes. Next it spawns exp orbs one per frame, 100 for a boss and 10 otherwise, and finally
    /// calls DelayRemoveBoss.
    /// </summary>
    public virtual IEnumerator ExplosiveBoss(bool isBoss = true)
    {
        var stepAddCoin = 10;
        for (int i = 0; i < 20; i++)
        {
            AniControl.Render.material.SetColor("_Black", Color.black);
            AniControl.Render.material.DOColor(_hitColor, "_Black", 0.2f).SetLoops(2, LoopType.Yoyo);

            EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.EDieEffect1).transform.position =
                Center.position + new Vector3(Random.Range(-2f, 2f), Random.Range(-2f, 2f));
            SoundController.PlaySoundEffect(SoundController.Instance.Boss1Explosive);
            yield return new WaitForSeconds(Random.Range(0.1f, 0.3f));
        }
        if (GameController.PlayMode == PlayMode.Adventure || GameController.PlayMode == PlayMode.Classic)
        {

            // With no second reward tier, tier one is used with both boosters. SoulsBooster
            // doubles both counts, then IsDoubleSoul multiplies soul by 1.5 and truncates, so a
            // Soul_V1 of 25 becomes 50 and then 75.
            if (Soul_V2 == 0 && Soul_X2 == 0)
            {
                int soul = (int)Soul_V1;
                int soulX = (int)Soul_X1;

                if (GameController.SoulsBooster)
                {
                    soul = soul * 2;
                    soulX = soulX * 2;
                }

                if (GameController.Instance.IsDoubleSoul)
                {
                    soul = (int)(soul * 1.5f);
                }
                StartCoroutine(SpawnReward(soul, soulX, stepAddCoin));
            }
            else if (Random.Range(0, 2) == 1)
            {
                // The integer Random.Range(0, 2) returns 0 or 1, so when a second tier exists,
                // tier one and tier two are each chosen half the time. SoulsBooster doubles the
                // chosen counts.
                int soul = (int)Soul_V1;
                int soulX = (int)Soul_X1;

                if (GameController.SoulsBooster)
                {
                    soul = soul * 2;
                    soulX = soulX * 2;
                }

                StartCoroutine(SpawnReward(soul, soulX, stepAddCoin));
            }
            else
            {
                int soul = (int)Soul_V2;
                int soulX = (int)Soul_X2;

                if (GameController.SoulsBooster)
                {
                    soul = soul * 2;
                    soulX = soulX * 2;
                }

                StartCoroutine(SpawnReward(soul, soulX, stepAddCoin));
            }
        }

        int expDrop = isBoss ? 100 : 10;
        for (int i = 0; i < expDrop; i++)
        {
            yield return StartCoroutine(SpawnExp());
        }

        DelayRemoveBoss();
    }

    /// <summary>
    /// Spawns one exp orb of value 1 at the boss and ends after one frame, which paces the orb loop
    /// in ExplosiveBoss.
    /// </summary>
    public virtual IEnumerator SpawnExp()
    {
        Exp exp = ItemManager.Instance.SpawnCoin(ItemManager.CoinType.exp) as Exp;
        exp.Init(transform.position, 1);
        exp.Value = 1;
        yield return null;
    }

    /// <summary>
    /// Spawns countCoin coins of a single type at the boss in one frame, passing indexInit to each
    /// Init.
    /// </summary>
    public virtual IEnumerator SpawnCoin(int countCoin, ItemManager.CoinType coin, int indexInit = 1)
    {
        for (int i = 0; i < countCoin; i++)
        {
            ItemManager.Instance.SpawnCoin(coin).Init(transform.position, indexInit);
        }
        yield return null;
    }

    /// <summary>
    /// Each iteration spawns one coin1 with index 1 and one coin2 with index 2, so a countCoin of
    /// 10 gives 20 coins.
    /// </summary>
    public virtual IEnumerator SpawnCoin1(int countCoin)
    {
        for (int i = 0; i < countCoin; i++)
        {
            ItemManager.Instance.SpawnCoin(ItemManager.CoinType.coin1).Init(transform.position, 1);
            ItemManager.Instance.SpawnCoin(ItemManager.CoinType.coin2).Init(transform.position, 2);
        }
        yield return null;
    }

    /// <summary>
    /// Spawns paired coins up to the smaller count, then single coins of the larger count's type
    /// for the rest. Coins come in batches of stepAddCoin, so totals round up to a multiple of the
    /// step. With number 25, number2 40 and step 10, the first loop runs for i 0, 10 and 20, giving
    /// 30 coin1 and 30 coin2. The second runs for i 25 and 35, giving 20 more coin2.
    /// </summary>
    public virtual IEnumerator SpawnReward(int number, int number2, int stepAddCoin)
    {
        if (number < number2)
        {
            for (int i = 0; i < number; i += stepAddCoin)
            {
                yield return StartCoroutine(SpawnCoin1(stepAddCoin));
            }

            for (int i = number; i < number2; i += stepAddCoin)
            {
                yield return StartCoroutine(SpawnCoin(stepAddCoin, ItemManager.CoinType.coin2, 2));
            }
        }
        else
        {
            for (int i = 0; i < number2; i += stepAddCoin)
            {
                yield return StartCoroutine(SpawnCoin1(stepAddCoin));
            }

            for (int i = number2; i < number; i += stepAddCoin)
            {
                yield return StartCoroutine(SpawnCoin(stepAddCoin, ItemManager.CoinType.coin1));
            }
        }
    }

    /// <summary>
    /// Records the kill for EnemyIndex in the daily quest stats. It returns the boss to the enemy
    /// pool if it came from there, or destroys it otherwise. It then adds 100 score, plays the
    /// death sound and effect, updates the wave and kill counters, raises KillBoss and hides the
    /// boss HP bar.
    /// </summary>
    public virtual void DelayRemoveBoss()
    {
        DailyQuestStatitic.Instance.NumBossKilled[EnemyIndex]++;
        if (gameObject.activeInHierarchy)
        {
            if (EnemyManager.Instance.EnemySpawner.IsSpawned(transform))
                EnemyManager.Instance.EnemySpawner.Despawn(transform);
            else
                Destroy(gameObject);
        }
        SoundController.PlaySoundEffect(SoundController.Instance.BossDie);
        GameController.Score += 100;
        EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.BDieEffect).transform.position = transform.position;

        GameController.NumberOfEnermyOfWave--;
        GameController.NumEnemiesKilled++;

        EventDispatcher.Dispatch(EventKey.KillBoss);

        GamePage.IsBossUpdate = false;
        PageManager.Instance.GamePage.BossHp.SetActive(false);

        // In Classic mode, every non-boss enemy still in the current scene is killed along with
        // the boss.
        if (GameController.PlayMode == PlayMode.Classic)
        {
            foreach (var item in SceneInforObj.CurScene.Enemies)
            {
                var boss = item.GetComponent<BossController>();
                if (boss == null)
                {
                    item.KillEnemy(false, false);
                }
            }
        }

        // Classic mode picks the follow-up screen by BossIndex. Indices 0–3 hide the controls and
        // open a specific intro after the death effect; any other index opens the level-complete
        // popup. The level is unlocked in every Classic case.
        if (GameController.PlayMode == PlayMode.Classic)
        {
            if (BossIndex == 0)
            {
                PageManager.Instance.ControlPage.Hide();
                PageManager.Instance.ShowBossDieEffect(() =>
                {
                    PageManager.Instance.Intro4.gameObject.SetActive(true);
                });
            }
            else if (BossIndex == 1)
            {
                PageManager.Instance.ControlPage.Hide();
                PageManager.Instance.ShowBossDieEffect(() =>
                {
                    PageManager.Instance.Intro5.gameObject.SetActive(true);
                });
            }
            else if (BossIndex == 2)
            {
                PageManager.Instance.ControlPage.Hide();
                PageManager.Instance.ShowBossDieEffect(() =>
                {
                    PageManager.Instance.Intro3_2.gameObject.SetActive(true);
                });
            }
            else if (BossIndex == 3)
            {
                PageManager.Instance.ControlPage.Hide();
                PageManager.Instance.ShowBossDieEffect(() =>
                {
                    PageManager.Instance.Intro4_1.gameObject.SetActive(true);
                });
            }
            else
            {
                PageManager.Instance.ShowBossDieEffect(() =>
                {
                    PageManager.Instance.GamePopup.SetComplete();
                });
            }
            GameController.UnlockLevel();
        }
    }

    public Color GetHitColor()
    {
        return _hitColor;
    }

    /// <summary>
    /// DOKill cancels any running tint tween first, so rapid hits restart the flash instead of
    /// stacking. The 0.1 s tween to the hit colour yoyos back, so one flash lasts 0.2 s.
    /// </summary>
    public override void EnemyHitDamAnimation()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.EnemyTakeHit);
        AniControl.Render.material.DOKill();
        AniControl.Render.material.SetColor("_Black", Color.black);
        AniControl.Render.material.DOColor(_hitColor, "_Black", 0.1f).SetLoops(2, LoopType.Yoyo);
    }

    /// <summary>
    /// Casts 10 units straight down against the GroundCheck layers and returns the hit point. If no
    /// ground lies within that distance, it returns the position unchanged.
    /// </summary>
    public Vector3 GetGroundPoint(Vector3 position)
    {
        RaycastHit2D ray = Physics2D.Raycast(position, Vector2.down, 10, GroundCheck);
        if (ray.collider != null)
        {
            return ray.point;
        }
        return position;
    }

    /// <summary>
    /// Does nothing in this class unless overridden.
    /// </summary>
    public virtual void CheckCollition(Collider2D coll)
    {

    }
}
