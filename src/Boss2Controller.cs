/*
 * Drives the second boss, a Spine-animated enemy that drops into the arena and then loops through
 * attack cycles chosen by its remaining health. Attack runs the action coroutines A0 to A5 in a
 * fixed order. Some actions start side coroutines for falling hands, summoned enemies or the laser
 * sweep. Missiles are launched only from Spine animation events caught by StateOnEvent.
 * _isLeftSide and IsFacingLeft are shared by the appear, move and laser steps, so the laser sweep
 * direction depends on which edge A1 last reached. Hands, missiles and the laser get this boss as
 * owner, so their hits are credited to it.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class Boss2Controller : BossController
{
    /// <summary>
    /// Damage read by Boss2Missle and Boss2Hand when they hit the player. Being static, it is
    /// shared by every boss instance.
    /// </summary>
    public static int MissileDam = 150;
    public static int HandDam = 100;
    /// <summary>
    /// Holds the last CheckUpdateFacing result: 1 when the player is right of a left-facing boss,
    /// -1 when left of a right-facing boss, otherwise 0.
    /// </summary>
    [Header("Delay Flip")] [SerializeField] private int _canFlip;
    /// <summary>
    /// Seconds the player has stayed on the side the boss is not facing. It is reset to 0 whenever
    /// the facing matches.
    /// </summary>
    [SerializeField] private float _countTimeToFlip;
    public GameObject TriggerDam;
    public SkeletonAnimation Ani;
    /// <summary>
    /// Groups of enemy ids. SpawnEnemies picks one group at random and spawns each id in order, so
    /// a repeated id such as 5, 5 spawns that enemy twice.
    /// </summary>
    public List<List<int>> Data;
    private bool IsFacingLeft = false;
    [Header("Attack Infor")] public Transform MisslePos1;
    public Transform MisslePos2;
    [Header("Prefabs")] public GameObject HandAttackPrefab;
    [Header("Prefabs")] public GameObject MissleAttackPrefab;
    /// <summary>
    /// Spine event names that launch a missile at MisslePos1 or MisslePos2; StateOnEvent compares
    /// them by name.
    /// </summary>
    [Header("Events Name")] [SpineEvent()] public string MisllesLeftEvent = null;
    [Header("Events Name")] [SpineEvent()] public string MisllesRightEvent = null;
    [SerializeField] private Boss2Lazer _lazer1;
    /// <summary>
    /// True after A1 has moved the boss to the left edge. It chooses A1's next target and the laser
    /// sweep style in A5.
    /// </summary>
    private bool _isLeftSide = false;
    /// <summary>
    /// (-1,1,1) is used when facing right and (1,1,1) when facing left, so the skeleton is drawn
    /// unflipped while facing left.
    /// </summary>
    private Vector3 _defaultScale = new Vector3(-1, 1, 1);
    private Vector3 _invertScale = new Vector3(1, 1, 1);
    private AudioSource _lazerAudioSource;
    private int _handcount = 0;

    public override void Awake()
    {
        base.Awake();
        InitData();
        // This AudioSource belongs to the laser alone. A5 starts it before the sweep and stops it
        // after, separately from the one-shot effects played through SoundController.
        _lazerAudioSource = gameObject.AddComponent<AudioSource>();
        _lazerAudioSource.playOnAwake = false;
        _lazerAudioSource.clip = SoundController.Instance.Boss2Laser.Clip;
        _lazerAudioSource.volume = SoundController.Instance.Boss2Laser.Volume;
        // Boss2Lazer.SetOwner also writes DamageBase1 = 150 on this boss.
        _lazer1.SetOwner(this);
    }

    public override void Start()
    {
        base.Start();
        // Every Spine event on this skeleton reaches StateOnEvent. Only the two missile event
        // names have an effect there.
        Ani.state.Event += StateOnEvent;
    }

    private void StateOnEvent(Spine.TrackEntry trackEntry, Spine.Event @event)
    {
        // Returning after the left missile means an event matching both names launches only one
        // missile.
        if (@event.Data.Name == MisllesLeftEvent)
        {
            CreateMissle(MisslePos1.position);
            return;
        }

        if (@event.Data.Name == MisllesRightEvent)
        {
            CreateMissle(MisslePos2.position);
        }
    }

    private void CreateMissle(Vector2 position)
    {
        SoundController.PlaySoundEffect(SoundController.Instance.Boss2MissleStart);
        // Missiles come from the shared bullet pool. Move places the missile at the launch point,
        // turns it toward the player's heart and starts it from rest.
        var spw = EnemyManager.Instance.BulletSpawner.Spawn(MissleAttackPrefab).GetComponent<Boss2Missle>();
        spw.SetOwner(this);
        spw.Move(position);
    }

    /// <summary>
    /// Each call adds Time.deltaTime while the player is behind the boss. DoUpdateFacing runs once
    /// the sum reaches 1 second, about 60 calls at 60 fps. The sum resets only when
    /// CheckUpdateFacing finds the facing already correct.
    /// </summary>
    public virtual void UpdateFacing()
    {
        _canFlip = CheckUpdateFacing();
        if (_canFlip != 0)
        {
            _countTimeToFlip += Time.deltaTime;
            if (_countTimeToFlip >= 1)
            {
                DoUpdateFacing();
            }
        }
    }

    /// <summary>
    /// Returns 0 when the boss faces the player, which also clears the flip timer. Equal x
    /// positions count as correct facing.
    /// </summary>
    public int CheckUpdateFacing()
    {
        if (PlayerController.Instance.transform.position.x > transform.position.x && IsFacingLeft)
        {
            return 1;
        }
        else if (transform.position.x > PlayerController.Instance.transform.position.x && !IsFacingLeft)
        {
            return -1;
        }
        else
        {
            _countTimeToFlip = 0;
            return 0;
        }
    }

    public void DoUpdateFacing()
    {
        // The position test is repeated so the boss turns only toward the player's current side.
        // Equal x leaves the facing unchanged.
        if (PlayerController.Instance.transform.position.x > transform.position.x)
        {
            if (IsFacingLeft)
            {
                SetFacingRight();
            }
        }
        else if (transform.position.x > PlayerController.Instance.transform.position.x)
        {
            if (!IsFacingLeft)
            {
                SetFacingLeft();
            }
        }
    }

    public void SetFacingLeft()
    {
        Ani.transform.localScale = _invertScale;
        IsFacingLeft = true;
    }

    public void SetFacingRight()
    {
        Ani.transform.localScale = _defaultScale;
        IsFacingLeft = false;
    }

    private void InitData()
    {
        Data = new List<List<int>>()
        {
            new List<int>() {0, 0, 3, 3},
            new List<int>() {6},
            new List<int>() {5, 5},
            new List<int>() {7, 4}
        };
    }

    public override IEnumerator RunAppearAnimation()
    {
        // Hides the laser and sets the right-side, left-facing state, so the first A5 uses style 1
        // and the first A1 heads left.
        _lazer1.gameObject.SetActive(false);
        _isLeftSide = false;
        SetFacingLeft();
        // Places the boss 8 units above ground found within 20 units below. The relative tween
        // then lowers it 5 units over 1 second, so it ends 3 units above ground. With no ground
        // hit, it simply drops 5 units from where it was.
        var hit = Physics2D.Raycast(transform.position, Vector2.down, 20, (int) GroundCheck);
        if (hit.collider != null)
        {
            transform.position = hit.point + Vector2.up * 8;
        }

        transform.DOMoveY(-5, 1).SetRelative();
        // The damage trigger stays off for the 2-second entrance, so touching the descending boss
        // does no harm.
        TriggerDam.SetActive(false);
        Ani.state.SetAnimation(0, "OverloadDonw", false);
        yield return new WaitForSeconds(1);
        Ani.state.SetAnimation(0, "Laser Attack", true);
        yield return new WaitForSeconds(1);
        TriggerDam.SetActive(true);
        yield return base.RunAppearAnimation();
    }

    public override IEnumerator Attack()
    {
        #region Hp > 70%

        // Each while loop runs a whole cycle before health is checked again, so a phase change
        // only happens between cycles. The first phase opens with the laser (A5).
        while (CurrentHp / MaxHP >= 0.7f)
        {
            yield return A5();
            yield return A0();
            yield return A3();
            yield return A2();
            yield return A2();
            yield return A1();
        }

        #endregion

        #region 70% > Hp > 40%

        while (CurrentHp / MaxHP >= 0.4f)
        {
            yield return A0();
            yield return A3();
            yield return A4();
            yield return A2();
            yield return A2();
            yield return A1();
        }

        #endregion

        #region 40% > Hp

        while (CurrentHp / MaxHP >= 0)
        {
            yield return A0();
            yield return A3();
            yield return A2();
            yield return A2();
            yield return A4();
            yield return A5();
            yield return A1();
        }

        #endregion

        yield return base.Attack();
    }

    #region Actions

    public IEnumerator A0()
    {
        Ani.loop = true;
        Ani.AnimationName = "Idle";
        yield return new WaitForSeconds(2);
    }

    public IEnumerator A1()
    {
        Ani.loop = true;
        Ani.AnimationName = "Moving";
        // The tween's OnComplete clears this local flag. The WaitUntil below holds the cycle until
        // the boss arrives.
        var moving = true;
        if (_isLeftSide)
        {
            // SetSpeedBased turns 5 into a speed of 5 units per second, so travel time grows with
            // distance. The boss stops 2 units inside the arena limit, turns back toward the
            // middle and flips _isLeftSide.
            transform.DOMoveX(PlayerController.LimitRightPos - 2, 5).SetSpeedBased().SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    moving = false;
                    SetFacingLeft();
                    _isLeftSide = false;
                });
        }
        else
        {
            transform.DOMoveX(PlayerController.LimitLeftPos + 2, 5).SetSpeedBased().SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    moving = false;
                    SetFacingRight();
                    _isLeftSide = true;
                });
        }

        yield return new WaitUntil(() => moving == false);
    }

    public IEnumerator A2()
    {
        Ani.loop = false;
        Ani.AnimationName = "HandAttack";
        // Waits the full HandAttack clip, then launches the hands in a parallel coroutine.
        // Meanwhile the boss holds for 2 seconds, plays HandAttackEnd and idles for 1 second.
        yield return new WaitForSeconds(GameHelper.GetAnimationLeng(Ani, Ani.AnimationName));
        StartCoroutine(HandAttack());
        yield return new WaitForSeconds(2);
        Ani.AnimationName = "HandAttackEnd";
        yield return new WaitForSeconds(GameHelper.GetAnimationLeng(Ani, Ani.AnimationName));
        Ani.loop = true;
        Ani.AnimationName = "Idle";
        yield return new WaitForSeconds(1);
    }

    public IEnumerator A3()
    {
        // Summoning is skipped while more than one enemy counts in the wave. SpawnEnemies raises
        // that count and runs in parallel while the boss waits 3 seconds.
        if (GameController.NumberOfEnermyOfWave <= 1)
        {
            SoundController.PlaySoundEffect(SoundController.Instance.Boss2CallEnemies);
            StartCoroutine(SpawnEnemies());
            yield return new WaitForSeconds(3);
        }
        else
        {
            // Yields a single frame so the cycle moves on without a pause.
            yield return null;
        }
    }

    public IEnumerator A4()
    {
        Ani.loop = false;
        // Only plays the animation and waits for its length. Missile launches happen solely
        // through Spine events in StateOnEvent.
        Ani.AnimationName = "MissileAttack";
        yield return new WaitForSeconds(GameHelper.GetAnimationLeng(Ani, Ani.AnimationName));
    }

    public IEnumerator A5()
    {
        Ani.loop = true;
        Ani.AnimationName = "Moving";
        // Rises 2 units before the sweep and drops 2 units after it, so the net height is
        // unchanged.
        transform.DOMoveY(2, 1).SetRelative();
        yield return new WaitForSeconds(1);
        Ani.loop = true;
        Ani.AnimationName = "Laser Attack";
        PlayLazerSound();
        // The left side uses the mirrored sweep, so in both cases the beam swings from below the
        // boss toward the arena's middle.
        if (_isLeftSide)
        {
            yield return LaserAttackStyle2();
        }
        else
        {
            yield return LaserAttackStyle1();
        }

        StopLazerSound();

        transform.DOMoveY(-2, 1).SetRelative();
        yield return new WaitForSeconds(1);
    }


    public IEnumerator LaserAttackStyle1()
    {
        _lazer1.gameObject.SetActive(true);
        // The angle moves at 15 degrees per second from 10 to -70 and back to 10. count rises at
        // each turn, so the loop ends after one out-and-back pass of 80 degrees each way, about
        // 10.7 seconds in all. In Boss2Lazer.UpdateLine, angle 10 aims just right of straight down
        // and -70 aims mostly left.
        var startAngle = 10f;
        var sign = 1;
        var count = 0;
        while (count <= 1)
        {
            startAngle -= 15 * sign * Time.deltaTime;
            _lazer1.UpdateLine(startAngle);
            if (sign == 1)
            {
                if (startAngle <= -70)
                {
                    sign = -1;
                    count++;
                }
            }
            else
            {
                if (startAngle >= 10)
                {
                    sign = 1;
                    count++;
                }
            }

            yield return null;
        }

        _lazer1.gameObject.SetActive(false);
    }

    public IEnumerator LaserAttackStyle2()
    {
        _lazer1.gameObject.SetActive(true);
        var startAngle = 10f;
        var sign = 1;
        var count = 0;
        while (count <= 1)
        {
            startAngle -= 15 * sign * Time.deltaTime;
            // The same sweep with the angle negated gives the mirror image, from -10 to 70,
            // reaching toward the right.
            _lazer1.UpdateLine(-startAngle);
            if (sign == 1)
            {
                if (startAngle <= -70)
                {
                    sign = -1;
                    count++;
                }
            }
            else
            {
                if (startAngle >= 10)
                {
                    sign = 1;
                    count++;
                }
            }

            yield return null;
        }

        _lazer1.gameObject.SetActive(false);
    }

    public void PlayLazerSound()
    {
        if (SoundController.Instance.OnSound)
        {
            _lazerAudioSource.Play();
        }
    }

    public void StopLazerSound()
    {
        if (SoundController.Instance.OnSound)
        {
            _lazerAudioSource.Stop();
        }
    }

    IEnumerator SpawnEnemies()
    {
        // Random.Range with int bounds excludes the upper bound, so any index from 0 to Data.Count
        // - 1 can be picked.
        var index = Random.Range(0, Data.Count);
        var enemies = Data[index];
        // One WaitForSeconds sized to the CallEnemies clip is reused, so each enemy appears one
        // clip length after the previous one.
        var wait = new WaitForSeconds(GameHelper.GetAnimationLeng(Ani, "CallEnemies"));
        Ani.loop = false;
        for (int i = 0; i < enemies.Count; i++)
        {
            Ani.AnimationName = "CallEnemies";
            yield return wait;
            Ani.loop = false;
            var enemy = EnemyManager.Instance.SpawnEnemy(enemies[i]).GetComponent<Enemy>();
            // Spawns within 5 units either side of the boss, then pulls the enemy 1 unit inside
            // the arena. For example, a boss at LimitRightPos - 2 with offset +4 gives
            // LimitRightPos + 2, which is moved to LimitRightPos - 1.
            enemy.transform.position = transform.position + new Vector3(Random.Range(-5f, 5f), 0);
            if (enemy.transform.position.x > PlayerController.LimitRightPos)
            {
                enemy.transform.position =
                    new Vector3(PlayerController.LimitRightPos - 1, enemy.transform.position.y);
            }

            if (enemy.transform.position.x < PlayerController.LimitLeftPos)
            {
                enemy.transform.position =
                    new Vector3(PlayerController.LimitLeftPos + 1, enemy.transform.position.y);
            }

            enemy.UpdateFacing();
            enemy.transform.SetParent(EnemyManager.Instance.transform);
            // The scene enemy list is filled only in Normal mode. The wave count below rises in
            // every mode, and that count is what A3 checks.
            if (GameController.PlayMode == PlayMode.Normal)
            {
                SceneInforObj.CurScene.Enemies.Add(enemy);
            }

            GameController.NumberOfEnermyOfWave++;

            // The appear effect needs ground within 10 units below the enemy; without it the enemy
            // appears with no effect.
            var hitGround = Physics2D.Raycast(enemy.transform.position, Vector2.down, 10,
                (int) GroundCheck);
            if (hitGround.collider != null)
            {
                EffectManager.Instance.SpawnAppearEffectEnemy((EnemyType) enemies[i], hitGround.point);
            }
        }
    }

    public IEnumerator HandAttack()
    {
        // Two hands drop, 0.3 and 0.8 seconds after the HandAttack clip ends. Each aims at the
        // player's x at its own launch.
        yield return new WaitForSeconds(0.3f);
        var hand = EnemyManager.Instance.BulletSpawner.Spawn(HandAttackPrefab).GetComponent<Boss2Hand>();
        hand.SetOwner(this);
        hand.StartMove();
        yield return new WaitForSeconds(0.5f);
        var hand1 = EnemyManager.Instance.BulletSpawner.Spawn(HandAttackPrefab).GetComponent<Boss2Hand>();
        hand1.SetOwner(this);
        hand1.StartMove();
    }

    #endregion

    public override void TriggerEnter(int triggerIndex, Transform target)
    {
        // Sets DamageBase1 to 50 before each contact hit. Boss2Lazer.SetOwner writes the same
        // field.
        DamageBase1 = 50;
        // Only trigger 0 deals contact damage. The player is knocked left when the touching part
        // is to their right.
        if (triggerIndex == 0)
        {
            if (target.position.x > PlayerController.Instance.transform.position.x)
            {
                PlayerController.KnockdownToLeft = true;
            }
            else
            {
                PlayerController.KnockdownToLeft = false;
            }

            PlayerController.Knowndown = true;
            PlayerController.Instance.TakeDam(this, Damage1);
        }
    }
}
