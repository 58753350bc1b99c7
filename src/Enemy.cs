/*
 * Holds an enemy's stats and life cycle. OnEnable reloads base stats from the level table, turns
 * on the item-effect flags listed in PlayerController.EnemyItemEffector, applies dodge, armor and
 * a timed immortality, and then fills HP. Base HP and damage are stored raw and scaled on every
 * read through CalculatorHP and CalculatorDamage, which add item, difficulty and Adventure-mode
 * bonuses. Hits arrive through TakeDamage, HitDam or HitDamFromTower; each lowers CurrentHp and
 * calls EnemyDie, whose IsLive guard makes the kill counters and kill events fire once per life.
 * Update counts down the overhead mark and, in Defence mode, switches the target between the tower
 * and the player.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class Enemy : MonoBehaviour, IDamageable
{
    public int Tier { get => tier; }
    public bool IsLive { get; protected set; }
    /// <summary>
    /// Recomputed on every read from HpBase, so item flags or level changes take effect at once;
    /// reading it also overwrites eHPRatio as a side effect of CalculatorHP.
    /// </summary>
    public float MaxHP { get => CalculatorHP(HpBase); protected set => HpBase = value; }

    public float CurrentHp { get; protected set; }
    public float Armor { get; protected set; }
    /// <summary>
    /// A read adds bonusArmor, but a write only changes the base Armor, so the bonus survives
    /// assignments.
    /// </summary>
    public float CurrentArmor { get => Armor + bonusArmor; protected set => Armor = value; }
    /// <summary>
    /// The setter stores the raw base and the getter returns the scaled value, so assigning Damage1
    /// and reading it back gives a different number.
    /// </summary>
    public float Damage1 { get => CalculatorDamage(DamageBase1); protected set => DamageBase1 = value; }
    public float Damage2 { get => CalculatorDamage(DamageBase2); protected set => DamageBase2 = value; }
    public float DropSoul { get; protected set; }
    public float Knockdown_P { get; protected set; }
    public float Knockdown_H { get; protected set; }
    public int Score { get; protected set; }
    public float Soul_V1 { get; protected set; }
    public float Soul_V2 { get; protected set; }
    public float Soul_X1 { get; protected set; }
    public float Soul_X2 { get; protected set; }
    public float Dodge { get; protected set; }
    public float CurrentDodge { get => Dodge + bonusDodge; protected set => Dodge = value; }

    /// <summary>
    /// These write-only setters go straight to the raw bases and bypass the properties above.
    /// </summary>
    public float SetHPBase { set => HpBase = value; }
    public float SetDame1 { set => DamageBase1 = value; }
    public float SetDame2 { set => DamageBase2 = value; }
    public float SetCurrenHP { set => CurrentHp = value; }

    #region calculate damage and hp

    /// <summary>
    /// Every bonus is computed from the original input, so they add up rather than compound. For
    /// example, with base 10, the double-edge sword adds 10, a 50 percent DamageEnemy item adds 5,
    /// and a 20 percent game-data ratio adds 2, giving 27.
    /// </summary>
    private float CalculatorDamage(float damInput)
    {
        var oldDam = damInput;
        if (GameController.PlayMode == PlayMode.Adventure)
        {
            #region Adventure bonus

            // item effector
            if (PlayerController.Instance.doubleEdgeSword)
            {
                damInput += oldDam;
            }

            if (PlayerController.Instance.EnemyDamageRNG && PlayerController.EnemyItemEffector.ContainsKey(ItemKey.DamageEnemy))
            {
                var config = PlayerController.EnemyItemEffector[ItemKey.DamageEnemy];
                damInput += config.valueUnit == ValueUnit.Percent ? oldDam * config.value / 100f : config.value;
            }

            if (Immortal && PlayerController.EnemyItemEffector.ContainsKey(ItemKey.Immortal))
            {
                var config = PlayerController.EnemyItemEffector[ItemKey.Immortal];
                damInput += config.valueUnit == ValueUnit.Percent ? oldDam * config.value / 100f : config.value;
            }

            // Reading MaxHP here runs CalculatorHP, so Frenzy compares against the scaled maximum,
            // not against HpBase.
            if (PlayerController.Instance.EnemyFrenzyRNG && CurrentHp / MaxHP < .5f && PlayerController.EnemyItemEffector.ContainsKey(ItemKey.Frenzy))
            {
                var config = PlayerController.EnemyItemEffector[ItemKey.Frenzy];
                damInput += config.valueUnit == ValueUnit.Percent ? oldDam * config.value / 100f : config.value;
            }

            #endregion
        }

        // game data effecotr
        float ratioDam = SingletonBind<GameData>.Instance.GetEnemiesAttackStats(SingletonBind<GameData>.Instance.CurrentPlayer.CurrentDamageLevel);
        // The game-data stat is a percentage and is turned into a fraction here.
        ratioDam /= 100;

        if(GameController.PlayMode == PlayMode.Adventure)
        {
            ratioDam += SingletonBind<GameData>.Instance.GetRationEnemies(SingletonBind<GameData>.Instance.GetLevelMode()) / 100f;
        }
        
        damInput += oldDam * ratioDam;
        return damInput;
    }
    /// <summary>
    /// Works like CalculatorDamage, with bonuses taken from the original value. For example, with
    /// base 100, the sword removes 50, a flat Energy item of 30 adds 30, and a 10 percent ratio
    /// adds 10, giving 90.
    /// </summary>
    private float CalculatorHP(float hpInput)
    {
        float oldHP = hpInput;

        if (GameController.PlayMode == PlayMode.Adventure)
        {
            #region Adventure Bonus

            if (PlayerController.Instance.doubleEdgeSword)
            {
                hpInput -= oldHP / 2;
            }

            if (PlayerController.Instance.EnemyEnergyRNG && PlayerController.EnemyItemEffector.ContainsKey(ItemKey.Enery))
            {
                var config = PlayerController.EnemyItemEffector[ItemKey.Enery];
                hpInput += config.valueUnit == ValueUnit.Percent ? oldHP * config.value / 100f : config.value;
            }

            #endregion
        }
        // game data effector
        eHPRatio = SingletonBind<GameData>.Instance.GetEnemiesHPStats(SingletonBind<GameData>.Instance.CurrentPlayer.CurrentHPLevel);
        // The ratio is kept in the eHPRatio field, so the field holds whatever the last MaxHP read
        // computed.
        eHPRatio /= 100;

        if (GameController.PlayMode == PlayMode.Adventure)
        {
            eHPRatio += SingletonBind<GameData>.Instance.GetRationEnemies(SingletonBind<GameData>.Instance.GetLevelMode()) / 100f;
        }
        
        hpInput += oldHP * eHPRatio;
        return hpInput;
    }
    #endregion
    public enum DieType
    {
        DropHole,
        DropSaw,
        OutofBlood
    }

    /// <summary>
    /// What an enemy is doing now; its controller, motor and attacks read and set these flags.
    /// </summary>
    [System.Serializable]
    public struct EnemyState
    {
        public bool IsTakeHit;
        public bool IsDelayAttack;
        public bool IsAttaking;
        public bool IsNearTarget;
        public bool IsKnockdowning;
    }

    [HideInInspector]
    public Rigidbody2D Rigid;
    public Transform TargetTrans;
    [HideInInspector]
    public Transform Trans;
    public float TakeHitDuration;
    public float KnowDuration;
    public float HpBase;
    /// <summary>
    /// Filled by ApplyEffector from the Armor item; CurrentArmor adds it on top of Armor.
    /// </summary>
    float bonusArmor;
    public float DamageBase1, DamageBase2;

    /// <summary>
    /// Percent points added to Dodge; HitDam reads the sum as a chance out of 100.
    /// </summary>
    public float bonusDodge;
    /// <summary>
    /// Only HitDam checks this flag; TakeDamage and HitDamFromTower still lower HP while it is set.
    /// </summary>
    public bool Immortal;
    public bool ImmortalAndNoStillEffect;
    [SerializeField]
    int tier = 1;
    [HideInInspector]
    public float knockDownFromGround;
    float eHPRatio;
    float eDamageRatio;
    float _distance;

    protected bool IsHitObstacle { get; private set; }

    /// <summary>
    /// Forces death through EnemyDie regardless of HP; the obstacle flag is stored first so
    /// subclasses can read it while dying.
    /// </summary>
    public void KillEnemy(bool isHitObstacle = false, bool isHole = false)
    {
        IsHitObstacle = isHitObstacle;
        EnemyDie(DieType.OutofBlood);
    }

    #region MonoBehaviour

    /// <summary>
    /// Caches the transform and body before any other callback uses them.
    /// </summary>
    public virtual void Awake()
    {
        Trans = transform;
        Rigid = GetComponent<Rigidbody2D>();
    }
    private void InitHpDamage()
    {
        eHPRatio = SingletonBind<GameData>.Instance.GetEnemiesHPStats(SingletonBind<GameData>.Instance.CurrentPlayer.CurrentDamageLevel);
        eHPRatio /= 100;
        eDamageRatio = SingletonBind<GameData>.Instance.GetEnemiesAttackStats(SingletonBind<GameData>.Instance.CurrentPlayer.CurrentHPLevel);
        eDamageRatio /= 100;

        if(GameController.PlayMode == PlayMode.Adventure)
        {
            eDamageRatio += SingletonBind<GameData>.Instance.GetRationEnemies(SingletonBind<GameData>.Instance.GetLevelMode()) / 100f;
        }
    }

    public virtual void Start()
    {

        UpdateTarget();
    }
    /// <summary>
    /// Reads row levelIndex of this EType's table and multiplies most stats by scale. For example,
    /// Hp 200 at scale 1.5 gives HpBase 300, and Score 7 at scale 1.5 truncates from 10.5 to 10.
    /// </summary>
    public virtual void BuildStat(int levelIndex = 0, float scale = 1f)
    {
        var data = SingletonFree<GameResources>.Instance.EnemyData.Enemies[(int)EType].Data[levelIndex];
        HpBase = data.Hp * scale;
        Armor = data.Armor;
        // This setter writes DamageBase1, so the value is scaled again each time Damage1 is read.
        Damage1 = data.Damage1 * scale;
        Damage2 = data.Damage2 * scale;
        DropSoul = data.DropSoul * scale;
        Knockdown_P = data.Knockdown_P * scale;
        Knockdown_H = data.Knockdown_H * scale;
        Score = (int)(data.Score * scale);
        Soul_V1 = data.Soul_V1 * scale;
        Soul_V2 = data.Soul_V2 * scale;
        Soul_X1 = data.Soul_X1 * scale;
        Soul_X2 = data.Soul_X2 * scale;
    }
    /// <summary>
    /// In Defence mode the enemy walks to the tower; in every other mode it targets the player.
    /// </summary>
    public void UpdateTarget()
    {
        if (GameController.PlayMode == PlayMode.Defence)
        {
            TargetTrans = DefenseModeController.Instance.TowerTrans;
        }
        else
        {
            TargetTrans = PlayerController.Instance.transform;
        }
    }
    /// <summary>
    /// Stats are rebuilt on every enable, so a pooled enemy starts each life from the table values
    /// instead of the leftovers of its last one.
    /// </summary>
    public virtual void OnEnable()
    {
        BuildStat();
        // Immortal is cleared before ApplyEffector, so the timer it starts keeps the enemy
        // immortal until it ends.
        Immortal = false;
        if (GameController.PlayMode == PlayMode.Adventure)
        {
            // Each key present in the dictionary switches its matching flag on; ApplyEffector and
            // the damage and HP calculations then read those flags.
            foreach (var item in PlayerController.EnemyItemEffector)
            {
                DoEffector(item.Key);
            }
            ApplyEffector();
        }
        // HP is filled after the effectors run, so the Energy bonus is included.
        CurrentHp = MaxHP;
        IsLive = true;
        UpdateTarget();
        // Removes any mark left over from the enemy's previous life in the pool.
        SetUnmarked();
    }

    /// <summary>
    /// Returns the damage dealt, or 0 once dead, so a late hit on a corpse does nothing.
    /// </summary>
    public virtual float TakeDamage(DamageInfo damageInfo)
    {
        if (!IsLive)
            return 0f;

        if (!damageInfo.irgoneTakeHit)
        {
            TakeHit(damageInfo.attacker);
        }

        var damageHit = damageInfo.CalulatorDamage(this);
        CurrentHp -= damageHit;

        // EnemyDie ignores repeat calls, so overkill hits do not count the kill twice.
        if (CurrentHp <= 0)
        {
            EnemyDie();
        }

        return damageHit;
    }

    /// <summary>
    /// Attackers tagged "P" play the hit animation and those tagged "T" play the tower-bullet
    /// animation; the return value tells whether either tag matched.
    /// </summary>
    public virtual bool TakeHit(GameObject attacker)
    {
        if (attacker.CompareTag("P"))
        {
            EnemyHitDamAnimation();
            return true;
        }
        else if (attacker.CompareTag("T"))
        {
            EnemyHitTowerBulletAnimation();
            return true;
        }
        return false;
    }

    public virtual void Update()
    {

        if (_mark)
        {
            // The mark lasts until the five seconds set by SetMarked run out and is removed on the
            // next frame.
            if (_markTimeLeft > 0f)
            {
                _markTimeLeft -= Time.deltaTime;
            }
            else
            {
                SetUnmarked();
            }
        }

        //DefenseMode get Target
        if (GameController.PlayMode == PlayMode.Defence)
        {
            Debug.DrawLine(transform.position, TargetTrans.position);

            // Only horizontal distance to the player counts.
            _distance = Mathf.Abs(Trans.position.x - GameController.PlayerTrans.position.x);

            // Beyond 6 units the enemy goes for the current tower. Under 2 units it switches to
            // the player, but only if it is also more than 2 units from the tower. Between 2 and 6
            // it keeps its present target.
            if (Mathf.Abs(_distance) > 6)
            {
                TargetTrans = DefenseModeController.Instance.CurTower.transform;
            }
            else
            if (Mathf.Abs(_distance) < 2 && Mathf.Abs(Trans.position.x - DefenseModeController.Instance.TowerTrans.position.x) > 2)
            {
                TargetTrans = GameController.PlayerTrans;
            }
        }
    }
    #region EnemyType
    /// <summary>
    /// Applies the player's low-HP multiplier first, then the dodge roll, then armor. Because of
    /// this order, a dodged hit costs nothing and armor reduces the doubled amount.
    /// </summary>
    public virtual void HitDam(float dam, bool backDam = false, bool isUltimate = false)
    {
        if (IsLive && !Immortal)
        {
            dam = ChangeDameByPlayerRNG(dam);

            // Random.Range with ints excludes 100, so a dodge of 25 succeeds on rolls 0 to 24,
            // which is a 25 percent chance.
            if (Random.Range(0, 100) < CurrentDodge)
            {
                return;
            }
            // Armor is a percentage cut. For example, 40 damage against 25 armor leaves 30, and
            // armor of 100 leaves none.
            dam -= CurrentArmor * dam / 100;

            EnemyHitDamAnimation();
            if (EType != EnemyType.Enemy9 || EType != EnemyType.Enemy13)
            {
                EnemyHitDamAnimation();
            }
            if (CurrentHp > 0)
            {
                // Ultimate attacks do not raise the attacked event.
                if(!isUltimate)
                EventDispatcher.Dispatch("OnPlayerAttacked", null, false);
                CurrentHp -= dam;
                // The event carries the damage truncated to an int, so 12.9 is reported as 12.
                EventDispatcher.Dispatch(EventKey.EnemyTakeHit, (int)dam);
                if (CurrentHp <= 0)
                {
                    EnemyDie();
                }
            }
        }
    }

    /// <summary>
    /// Doubles the hit when the terminate flag is on and the enemy is below half of its scaled
    /// MaxHP. For example, 30 becomes 60 at 40 of 100 HP and stays 30 at 60 of 100.
    /// </summary>
    float ChangeDameByPlayerRNG(float dame)
    {
        var newDame = dame;
        if (GameController.PlayMode == PlayMode.Adventure)
            if (PlayerController.Instance.terminate && CurrentHp / MaxHP < 0.5f)
                newDame += dame;
        return newDame;
    }

    /// <summary>
    /// Tower hits skip the dodge, armor, immortality and low-HP steps and subtract the raw amount.
    /// </summary>
    public virtual void HitDamFromTower(float dam)
    {
        if (IsLive)
        {
            if (EType != EnemyType.Enemy9)
            {
                EnemyHitDamAnimation();
            }
            EnemyHitTowerBulletAnimation();
            if (CurrentHp > 0)
            {
                CurrentHp -= dam;
                if (CurrentHp <= 0)
                {
                    EnemyDie();
                }
            }
        }

    }

    /// <summary>
    /// Clearing IsLive first makes every later hit or kill call return early, so the counters below
    /// change once per life.
    /// </summary>
    public virtual void EnemyDie(DieType dieType = DieType.OutofBlood)
    {
        if (!IsLive)
        {
            return;
        }
        IsLive = false;
        #region count enemies info


        // Global wave and kill tallies shared by all enemies.
        GameController.NumberOfEnermyOfWave--;
        GameController.NumEnemiesKilled++;
        #endregion
        CreateDieEffect();
        EventDispatcher.Dispatch(EventKey.KillEnemy);

        if (GameController.PlayMode == PlayMode.Adventure)
        {
            EventDispatcher.Dispatch(EventKey.KillEnemySuvivor);
        }
        if(PlayerController.Instance.isAttacktypeAAHRplayer3)
        {
            EventDispatcher.Dispatch(EventKey.KillEnemyAAHRPlayer4);
        }
        if(PlayerController.Instance.isPlayer5UseUlti)
        {
            EventDispatcher.Dispatch(EventKey.KillEnemyUltiPlayer5);
        }
        // Each listed type reports one tier event; a type in none of the lists reports none.
        if (EType == EnemyType.Enemy1 || EType == EnemyType.Enemy4 || EType == EnemyType.Enemy9 || EType == EnemyType.Enemy11)
        {
            EventDispatcher.Dispatch(EventKey.KillEnemiesTier1);
        }
        else if (EType == EnemyType.Enemy2 || EType == EnemyType.Enemy3 || EType == EnemyType.Enemy8 || EType == EnemyType.Enemy6 || EType == EnemyType.Enemy12 || EType == EnemyType.Enemy13)
        {
            EventDispatcher.Dispatch(EventKey.KillEnemiesTier2);
        }
        else if (EType == EnemyType.Enemy5 || EType == EnemyType.Enemy7 || EType == EnemyType.Enemy10 || EType == EnemyType.Enemy14)
        {
            EventDispatcher.Dispatch(EventKey.KillEnemiesTier3);
        }
    }

    /// <summary>
    /// EnemyIndex 0 to 2 use the first effect, 3 uses the second, and anything higher uses the
    /// third. The effect is placed at the enemy's current position.
    /// </summary>
    public void CreateDieEffect()
    {
        Transform newObject;
        if (EnemyIndex <= 2)
        {
            newObject = EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.EDieEffect1);
        }
        else
        if (EnemyIndex == 3)
        {
            newObject = EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.EDieEffect2);
        }
        else
        {
            newObject = EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.EDieEffect3);
        }
        newObject.transform.position = transform.position;
    }
    #endregion
    /// <summary>
    /// These are empty hooks that subclasses override for animation, knockdown, facing and trigger
    /// handling.
    /// </summary>
    public virtual void EnemyHitDamAnimation()
    {

    }

    public virtual void EnemyHitTowerBulletAnimation()
    {

    }

    public virtual void EnemyKnockdown(float point)
    {

    }

    public virtual void UpdateFacing()
    {

    }
    /// <summary>
    /// Attack trigger objects call this with their own index and the collider they touched.
    /// </summary>
    public virtual void TriggerEnter(int triggerIndex, Transform tager)
    {

    }

    public Transform CenterPoint;
    public float UpDistance;
    [Header("Enemy Infor")]
    [Tooltip("Loại enemy")]
    public EnemyType EType;
    [Tooltip("Index Dam")]
    public int EnemyIndex;
    #endregion

    #region Mark
    private Transform _mark;

    private float _markTimeLeft;

    public Vector3 HpbarPosition;


    /// <summary>
    /// Marking an enemy that is already marked keeps the existing mark object and only resets the
    /// timer to five seconds.
    /// </summary>
    public void SetMarked()
    {
        if (_mark == null)
        {
            _mark = EnemyManager.Instance.EnemySpawner.Spawn(EnemyManager.Instance.MarkEnemy);
            _mark.SetParent(transform);
            // The mark sits 0.3 units above the HP bar position, in the enemy's local space.
            _mark.localPosition = HpbarPosition + Vector3.up * 0.3f;
        }
        _markTimeLeft = 5f;
    }

    public void SetUnmarked()
    {
        // The IsSpawned check keeps a mark that the pool has already taken back from being
        // despawned a second time.
        if (_mark != null && EnemyManager.Instance.EnemySpawner.IsSpawned(_mark))
        {
            EnemyManager.Instance.EnemySpawner.Despawn(_mark);
        }

        _mark = null;
    }

    public bool CheckMarked()
    {
        return _mark != null;
    }
    #endregion

    #region Effector
    /// <summary>
    /// Bakes the ratios into the raw bases, so every call compounds. For example, HpBase 100 with
    /// an HP ratio of 0.2 becomes 120, then 144.
    /// </summary>
    private void SetStatsBaseonPlayer(PlayerData playerData)
    {


        float attackRatio = SingletonBind<GameData>.Instance.GetEnemiesAttackStats(playerData.CurrentHPLevel) / 100;
        float hpRatio = SingletonBind<GameData>.Instance.GetEnemiesHPStats(playerData.CurrentDamageLevel) / 100;

        SetHPBase = HpBase + HpBase * hpRatio;
        SetDame1 = DamageBase1 + DamageBase1 * attackRatio;
        SetDame2 = DamageBase2 + DamageBase2 * attackRatio;
    }

    /// <summary>
    /// Applies the one level-mode ratio to HP as well as to both damage values, again compounding
    /// on each call.
    /// </summary>
    private void SetStatsBaseonLevelMode()
    {
        float attackRatio = SingletonBind<GameData>.Instance.GetRationEnemies(SingletonBind<GameData>.Instance.GetLevelMode()) / 100;

        SetHPBase = HpBase + HpBase * attackRatio;
        SetDame1 = DamageBase1 + DamageBase1 * attackRatio;
        SetDame2 = DamageBase2 + DamageBase2 * attackRatio;
    }

    /// <summary>
    /// Keeps the enemy immortal for the given seconds and then clears the flag.
    /// </summary>
    IEnumerator SetImotal(float timeImmotal)
    {
        Immortal = true;
        yield return new WaitForSeconds(timeImmotal);
        Immortal = false;
    }
    /// <summary>
    /// Deactivating the object stops its coroutines, so without this line an enemy disabled
    /// mid-timer would keep Immortal set.
    /// </summary>
    protected virtual void OnDisable()
    {
        Immortal = false;
    }

    /// <summary>
    /// The item values are copied as they are, with no percent or flat handling.
    /// </summary>
    private void ApplyEffector()
    {
        if (PlayerController.Instance.EnemyInvisiblityRNG && PlayerController.EnemyItemEffector.ContainsKey(ItemKey.Invisiblity))
        {
            bonusDodge = PlayerController.EnemyItemEffector[ItemKey.Invisiblity].value;
        }

        if (PlayerController.Instance.EnemyArmorRNG && PlayerController.EnemyItemEffector.ContainsKey(ItemKey.Armor))
        {
            bonusArmor = PlayerController.EnemyItemEffector[ItemKey.Armor].value;
        }

        if (PlayerController.Instance.EnemyImmotalRNG)
        {
            StartCoroutine(SetImotal(5));
        }
    }
    /// <summary>
    /// The flags live on the shared PlayerController, so switching one on affects every enemy that
    /// reads it, including their damage and HP calculations.
    /// </summary>
    private void DoEffector(ItemKey itemKey, bool equip = true)
    {
        switch (itemKey)
        {
            case ItemKey.DamageEnemy:
                PlayerController.Instance.EnemyDamageRNG = equip;
                break;
            case ItemKey.Invisiblity:
                PlayerController.Instance.EnemyInvisiblityRNG = equip;
                break;
            case ItemKey.Frenzy:
                PlayerController.Instance.EnemyFrenzyRNG = equip;
                break;
            case ItemKey.Armor:
                PlayerController.Instance.EnemyArmorRNG = equip;
                break;
            case ItemKey.Enery:
                PlayerController.Instance.EnemyEnergyRNG = equip;
                break;
            case ItemKey.Immortal:
                PlayerController.Instance.EnemyImmotalRNG = equip;
                break;

        }
    }
    #endregion
}
