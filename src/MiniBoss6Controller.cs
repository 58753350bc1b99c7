/*
 * Drives a mini boss that teleports near the player, summons helper enemies and dashes across the
 * arena. It picks attacks by remaining health like the other mini bosses but only idles between
 * them. Start sizes childs from spawnEnemyCount, caches animation-length waits for the three
 * attacks and the jump clips, and hooks StateOnEvent so keyframes switch on TriggerAttack1 or
 * TriggerAttack3 or start SpawnEnemy. Attack2 refuses to run while an earlier summon is still
 * active. Attack1 and Attack3 set CanHitDam false while the boss is hidden or dashing and set it
 * back to true at their end.
 */
using System.Collections;
using Spine.Unity;
using Spine.Unity.Modules;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// 术士，召唤雷球
/// </summary>
[RequireComponent(typeof(MiniBossMove))]
public class MiniBoss6Controller : MiniBossController
{
    [SerializeField]
    private SkeletonGhost skeletonGhost;
    [SerializeField]
    [SpineAnimation]
    private string jumpIn;
    [SerializeField]
    [SpineAnimation]
    private string jumpOut;
    [SerializeField]
    [SpineEvent]
    private string atk1Event;
    [SerializeField]
    [SpineEvent]
    private string atk2Event;
    [SerializeField]
    [SpineEvent]
    private string atk3Event;
    [SerializeField]
    private EnemyType spawnEnemyType;
    [SerializeField]
    private int spawnEnemyCount = 2;
    [SerializeField]
    private float spawnEnemyDelay = 1f;

    public GameObject TriggerAttack1;
    public GameObject TriggerAttack3;

    /// <summary>
    /// Base distance behind the player for the non-Adventure teleport; Random.Range(-1f, 0) takes
    /// off up to one unit, so the default 2 gives 1 to 2 units.
    /// </summary>
    public float teleportDistance = 2f;
    /// <summary>
    /// Units per second for both the outward dash and the return slide of Attack3.
    /// </summary>
    public float dashSpeed = 10f;
    

    [SerializeField]
    private GameObject shield;

    private WaitForSeconds waitAtk1;
    private WaitForSeconds waitAtk2;
    private WaitForSeconds waitAtk3;
    private WaitForSeconds waitJumpIn;
    private WaitForSeconds waitJumpOut;
    private WaitForSeconds waitSpawnDelay;

    private MiniBossMove motor;
    private MeshRenderer render;
    /// <summary>
    /// Holds the enemies from the latest summon by index; SpawnEnemy fills it and CanAttack2 scans
    /// it. Created in Start with spawnEnemyCount slots.
    /// </summary>
    GameObject[] childs;
    public override void Awake()
    {
        base.Awake();
        motor = GetComponent<MiniBossMove>();
        // The skeleton's renderer, hidden while Attack1 teleports.
        render = miniBossAnimation.Ani.GetComponent<MeshRenderer>();
    }

    public override void UpdateFacing()
    {
        motor.UpdateFacing();
    }

    public override void Start()
    {
        base.Start();
        childs = new GameObject[spawnEnemyCount];
        var atk1Time = GameHelper.GetAnimationLeng(miniBossAnimation.Ani,"Attack_01");
        var atk2Time = GameHelper.GetAnimationLeng(miniBossAnimation.Ani, "Attack_02");
        var atk3Time = GameHelper.GetAnimationLeng(miniBossAnimation.Ani, "Attack_03");
        var jumpInTime = GameHelper.GetAnimationLeng(miniBossAnimation.Ani, jumpIn);
        var jumpOutTime = GameHelper.GetAnimationLeng(miniBossAnimation.Ani, jumpOut);

        waitAtk1 = new WaitForSeconds(atk1Time);
        waitAtk2 = new WaitForSeconds(atk2Time);
        waitAtk3 = new WaitForSeconds(atk3Time);
        waitJumpIn = new WaitForSeconds(jumpInTime);
        waitJumpOut = new WaitForSeconds(jumpOutTime);
        waitSpawnDelay = new WaitForSeconds(spawnEnemyDelay);
        miniBossAnimation.Ani.state.Event += StateOnEvent;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        motor.enabled = false;
        // Afterimages are only meant for the Attack3 dash, so they start off whenever the object
        // is enabled.
        skeletonGhost.ghostingEnabled = false;
    }

    /// <summary>
    /// Keyframe names pick the effect: atk1 switches on TriggerAttack1, atk2 starts SpawnEnemy,
    /// atk3 switches on TriggerAttack3; other events are ignored.
    /// </summary>
    protected virtual void StateOnEvent(Spine.TrackEntry trackEntry, Spine.Event @event)
    {
        if (@event.Data.Name.Equals(atk1Event))
        {
            TriggerAttack1.SetActive(true);
        }
        else if (@event.Data.Name.Equals(atk2Event))
        {
            StartCoroutine(SpawnEnemy());
        }
        else if (@event.Data.Name.Equals(atk3Event))
        {
            TriggerAttack3.SetActive(true);
        }
    }

    public override IEnumerator Attack()
    {
        while (IsLive)
        {
            if (CurrentHp / MaxHP >= 0.5f)
            {
                //动作1 -  待机
                yield return StartCoroutine(WaitIdle());
                //随机进行 1/2
                yield return StartCoroutine(RandomAttack12());
                if (CurrentHp / MaxHP >= 0.5f)
                {
                    //动作6 - 等待 - 移动
                    yield return StartCoroutine(WaitIdle());
                    if (CurrentHp / MaxHP >= 0.5f)
                    {
                        //随机进行 1/2
                        yield return StartCoroutine(RandomAttack12());
                    }
                }
            }
            else
            {
                yield return StartCoroutine(WaitIdle());
                //随机进行 1/2/3
                yield return StartCoroutine(RandomAttack123());
            }
        }
    }

    public override void TriggerEnter(int triggerIndex, Transform tager)
    {
        // There is no case for index 1, so that index deals no damage here.
        switch(triggerIndex)
        {
            case 0:
                PlayerController.Instance.TakeDam( this, Damage1);
                break;
            case 2:
                PlayerController.Instance.TakeDam( this, Damage3);
                break;
        }
    }

    /// <summary>
    ///     依概率随机攻击1，2
    /// </summary>
    /// <returns></returns>
    private IEnumerator RandomAttack12()
    {
        switch (attack12.Next())
        {
            case 1:
                yield return StartCoroutine(Attack1());
                break;
            case 2:
                yield return StartCoroutine(Attack2());
                break;
        }
    }

    /// <summary>
    ///     依概率随机攻击1，2，3
    /// </summary>
    /// <returns></returns>
    private IEnumerator RandomAttack123()
    {
        switch (attack123.Next())
        {
            case 1:
                yield return StartCoroutine(Attack1());
                break;
            case 2:
                yield return StartCoroutine(Attack2());
                break;
            case 3:
                yield return StartCoroutine(Attack3());
                break;
        }
    }

    private IEnumerator WaitIdle()
    {
        miniBossAnimation.SetIdleState();
        yield return GameConfig.WaitForSeconds1;
    }

    /// <summary>
    ///     自爆
    /// </summary>
    /// <returns></returns>
    private IEnumerator Attack1()
    {
        // Teleport: wait, play jumpOut once, set CanHitDam false, hide skeleton and shield, wait
        // out the clip plus another GameConfig.WaitForSeconds1, reappear near the player, play
        // jumpIn, then show everything again and attack.
        yield return GameConfig.WaitForSeconds1;
        miniBossAnimation.Ani.loop = false;
        miniBossAnimation.Ani.AnimationName = jumpOut;
        CanHitDam = false;
        render.enabled = false;
        shield.SetActive(false);
        yield return waitJumpOut;
        yield return GameConfig.WaitForSeconds1;
        if (GameController.PlayMode == PlayMode.Adventure)
        {
            // The int overload of Random.Range excludes its maximum, so this x offset is −1 or 0.
            transform.position = TargetTrans.position + Vector3.right * Random.Range(-1,1);
        }
        else
        {
            var move = TargetTrans.GetComponent<RaycastBase>();
            // Puts the boss behind the player: a player facing left gets it on the right. Player
            // at x = 5 facing left with r = 1.6 gives 6.6; with LimitRight at 6.8 the clamp pulls
            // it to 6.3, half a unit inside.
            var r  = teleportDistance + Random.Range(-1f,0);
            var posTeleport = TargetTrans.position +
                              (move.IsFacingLeft ? Vector3.right*r : Vector3.left * r);
            posTeleport.x = Mathf.Clamp(posTeleport.x, MapManager.Instance.LimitLeft.position.x + 0.5f,
                MapManager.Instance.LimitRight.position.x - 0.5f);
            transform.position = posTeleport;
        }
        miniBossAnimation.Ani.loop = false;
        miniBossAnimation.Ani.AnimationName = jumpIn;
        yield return waitJumpIn;
        render.enabled = true;
        shield.SetActive(true);
        CanHitDam = true;
        motor.UpdateFacing();
        miniBossAnimation.SetAttack1State();
        currentAttack = AttackAction.Attack1;
        yield return waitAtk1;
        currentAttack = AttackAction.None;
        miniBossAnimation.SetIdleState();
    }

    /// <summary>
    ///     召唤
    /// </summary>
    /// <returns></returns>
    private IEnumerator Attack2()
    {
        // Skips the whole attack, animation included, while a summon from the last cast is still
        // active.
        if (!CanAttack2()) yield break;
        miniBossAnimation.SetAttack2State();
        currentAttack = AttackAction.Attack2;
        yield return waitAtk2;
        currentAttack = AttackAction.None;
        miniBossAnimation.SetIdleState();
    }

    /// <summary>
    ///     瞬移冲击
    /// </summary>
    /// <returns></returns>
    private IEnumerator Attack3()
    {
        // Hit damage stays off from the wind-up until the boss is back at its starting point.
        CanHitDam = false;
        //让移动脚本立即生效
        motor.enabled = true;
        miniBossAnimation.Ani.loop = true;
        miniBossAnimation.SetAttack3State();
        currentAttack = AttackAction.Attack3;
        yield return waitAtk3;
        // The dash starts only after one full Attack_03 playback; loop was set to true so the clip
        // keeps playing meanwhile.
        TriggerAttack3.gameObject.SetActive(true);
        motor.UpdateFacing();
        var myPos = transform.position;
        var dir = motor.IsFacingLeft ? Vector3.left : Vector3.right;
        //开启残影
        skeletonGhost.ghostingEnabled = true;

        // Moves straight along the facing at dashSpeed until the motor reports that side blocked,
        // so the dash length depends on where the boss started.
        while ((motor.IsFacingLeft && motor.CanMoveLeft) || (!motor.IsFacingLeft && motor.CanMoveRight))
        {
            transform.position += dir *dashSpeed* Time.deltaTime;
            yield return null;
        }
        // Turns back toward the start and slides there over distance / dashSpeed seconds; a dash
        // that ended 8 units away with dashSpeed 10 returns in 0.8 s.
        motor.UpdateFacing(myPos);
        dir = motor.IsFacingLeft? Vector3.left : Vector3.right;
        var cachePos = transform.position;
        var disY = Mathf.Abs(myPos.x - cachePos.x);
        var dashTime = disY / dashSpeed;
        var passedTime = 0f;
        while (passedTime < dashTime)
        {
            transform.position = Vector3.Lerp(cachePos , myPos , passedTime / dashTime);
            passedTime += Time.deltaTime;
            yield return null;
        }
        //关闭残影
        skeletonGhost.ghostingEnabled = false;
        // The last Lerp step stops short of t = 1, so the position is snapped back to the start.
        transform.position = myPos;
        TriggerAttack3.gameObject.SetActive(false);
        currentAttack = AttackAction.None;
        miniBossAnimation.SetIdleState();
        motor.enabled = false;
        CanHitDam = true;
    }

    private IEnumerator SpawnEnemy()
    {
        for (int i = 0; i < spawnEnemyCount; i++)
        {
            // Each summon keeps the boss's y and z, gets a random x one unit inside the map
            // limits, and raises GameController.NumberOfEnermyOfWave by one.
            var enemy = EnemyManager.Instance.SpawnEnemy((int)spawnEnemyType);
            var pos = transform.position;
            pos.x = Random.Range(MapManager.Instance.LimitLeft.position.x + 1f,
                MapManager.Instance.LimitRight.position.x - 1f);
            enemy.transform.position = pos;
            GameController.NumberOfEnermyOfWave++;
            // Slot i is overwritten every cast; CanAttack2 reads these slots.
            childs[i] = enemy.gameObject;
            yield return waitSpawnDelay;
        }
    }

    public override void EnemyDie(DieType dieType = DieType.OutofBlood)
    {
        base.EnemyDie(dieType);
        motor.enabled = false;
        miniBossAnimation.Ani.loop = false;
        // Loop is cleared first so the knockdown plays once.
        miniBossAnimation.SetKnockdownState();
    }

    /// <summary>
    /// True only when every slot is null or inactive in the hierarchy; before any summon all slots
    /// are null, so the first cast is allowed.
    /// </summary>
    private bool CanAttack2()
    {
        foreach (var child in childs)
        {
            if (child != null && child.activeInHierarchy)
            {
                return false;
            }
        }

        return true;
    }
}
