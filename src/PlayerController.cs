using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player in a fight: moves, jumps and dashes, chains the combos of the hero in play (its
/// PlayerAttackBase), fires the ultimate and the special attack, takes damage and dies. A run
/// starts on EventKey.OnStartGame; a death shows the revive popup after a delay, and Revive puts
/// the hero back on its last checkpoint.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public static PlayerController Instance;

    /// <summary>
    /// Set by an enemy just before it calls TakeDam: that hit knocks the hero down, towards the
    /// left when KnockdownToLeft is set.
    /// </summary>
    public static bool Knowndown;
    public static bool KnockdownToLeft;

    /// <summary>
    /// The sides of the area in play, kept up by the camera; the hero stays between them.
    /// </summary>
    public static float LimitLeftPos = -1000f;
    public static float LimitRightPos = 1000f;

    /// <summary>
    /// Debug switch: the hero takes no damage.
    /// </summary>
    public static bool Immortal;

    /// <summary>
    /// Adventure item effects picked at the item TV: on the hero, and on the enemies. A key picked
    /// again takes the newer value.
    /// </summary>
    public static readonly Dictionary<ItemKey, (ValueUnit valueUnit, float value)> ItemEffector =
        new Dictionary<ItemKey, (ValueUnit valueUnit, float value)>();
    public static readonly Dictionary<ItemKey, (ValueUnit valueUnit, float value)> EnemyItemEffector =
        new Dictionary<ItemKey, (ValueUnit valueUnit, float value)>();

    #region RNG flags
    public bool doubleEdgeSword;
    public bool terminate;
    public bool PromotionGift;
    public bool EnemyDamageRNG;
    public bool EnemyInvisiblityRNG;
    public bool EnemyFrenzyRNG;
    public bool EnemyArmorRNG;
    public bool EnemyEnergyRNG;
    public bool EnemyImmotalRNG;
    #endregion

    /// <summary>
    /// The fourth hero's X-X-H-X and the fifth hero's ultimate are running: their kills count for
    /// their quests.
    /// </summary>
    [HideInInspector] public bool isAttacktypeAAHRplayer3;
    [HideInInspector] public bool isPlayer5UseUlti;

    public Transform HeartTrans;
    public Transform CollectRegion;
    public LayerMask GroundMask;
    public IndicatorBar IndicatorBar;
    public CharacterJump CharacterJump;

    [Tooltip("The heroes' skeleton objects, indexed by hero ID")]
    [SerializeField] private PlayerAttackBase[] _heroes;
    [SerializeField] private LayerMask _attackMask;
    [SerializeField] private Vector2 _attackBox = new Vector2(1f, 1.5f);
    [SerializeField] private float _attackRange = 1.5f;
    [SerializeField] private float _hitKnockdown = 1f;
    [SerializeField] private float _stepDistance = 0.3f;
    [SerializeField] private float _attackGravity = 0.5f;
    [SerializeField] private float _dashSpeed = 20f;
    [SerializeField] private float _dashTime = 0.2f;
    [Tooltip("How long after a dash an attack is still the dash attack")]
    [SerializeField] private float _dashAttackTime = 0.2f;
    [SerializeField] private Vector2 _knockdownVelocity = new Vector2(6f, 8f);
    [SerializeField] private float _stunTime = 1.5f;
    [Tooltip("An obstacle's hit, in percent of the hero's max HP")]
    [SerializeField] private float _obstacleDamage = 20f;
    [SerializeField] private float _player3UltiTime = 6f;
    [SerializeField] private float _player3ArrowInterval = 0.2f;
    [SerializeField] private float _player2UltiDelay = 0.7f;
    [SerializeField] private float _delayShowGameover = 2f;
    [SerializeField] private AudioSource _runSound;

    [HideInInspector] public PlayerState State = new PlayerState();
    [HideInInspector] public List<AttackType> Attacks = new List<AttackType>();
    [HideInInspector] public int CountAttack;
    [HideInInspector] public bool IsResetCombo;
    [HideInInspector] public bool IsLockDashAndJump;
    [HideInInspector] public bool IsUlti;
    [HideInInspector] public bool IsSkillAttack;
    [HideInInspector] public bool IsSkillXXHXAttack;
    [HideInInspector] public bool CanRotateOnAttack;
    [HideInInspector] public bool UseAttackGravity = true;
    [HideInInspector] public float DameBase;

    public PlayerAttackBase Attack { get; private set; }
    public Rigidbody2D Rigid { get; private set; }
    public Transform Transform { get; private set; }
    public float DefaultGravity { get; private set; }
    public bool IsGround { get; private set; }
    public bool IsFacingLeft { get; private set; }
    public bool IsLive { get; private set; }
    public int CountCheckPoint { get; private set; }
    public float PlayerDam => CalculatorDamage(DameBase);

    private float _speed;
    private float _maxHp;
    private float _currentHp;
    private float _armor;
    private float _itemArmor;
    private float _itemDamage;
    private float _comboTime;
    private int _groundContacts;
    private bool _isRunSoundPlaying;
    private Vector3 _checkPointPosition;
    private Coroutine _dash;
    private Coroutine _knockdown;
    private Coroutine _stun;
    private Coroutine _delayGameover;

    #region MonoBehaviour
    private void Awake()
    {
        Instance = this;
        Transform = transform;
        Rigid = GetComponent<Rigidbody2D>();
        DefaultGravity = Rigid.gravityScale;
        Attack = GetComponentInChildren<PlayerAttackBase>();
        EventDispatcher.AddListener(EventKey.OnStartGame, OnStartGame);
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveListener(EventKey.OnStartGame, OnStartGame);
    }

    /// <summary>
    /// Taken off the map, the hero forgets the run's checkpoints. A stun turns the component off
    /// only, which keeps them.
    /// </summary>
    private void OnDisable()
    {
        if (!gameObject.activeSelf)
        {
            CountCheckPoint = 0;
        }
    }

    private void Update()
    {
        if (!IsLive)
        {
            return;
        }

        if (State.IsStun && _stun == null)
        {
            _stun = StartCoroutine(Stun());
        }

        // Without move input, or while an attack holds the hero, only the vertical speed is kept.
        bool moving = State.IsMoveLeft || State.IsMoveRight;
        if (!State.IsDashing && !State.IsTakeHit && !State.IsKnowndown
            && (!moving || (State.IsAttacking && !State.CanMoveOnAttack)))
        {
            Rigid.velocity = new Vector2(0f, Rigid.velocity.y);
        }

        // Attacks in the air fall slowly.
        if (UseAttackGravity && !State.IsDashing)
        {
            Rigid.gravityScale = State.IsAttacking && !IsGround ? _attackGravity : DefaultGravity;
        }

        // The combo's time-out runs from the end of its last hit.
        if (State.IsAttacking)
        {
            _comboTime = Time.time;
        }

        UpdateAnimation();
    }

    private void LateUpdate()
    {
        var position = Transform.position;
        position.x = Mathf.Clamp(position.x, LimitLeftPos, LimitRightPos);
        Transform.position = position;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (IsGroundLayer(collision.gameObject.layer))
        {
            _groundContacts++;
            IsGround = true;
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (IsGroundLayer(collision.gameObject.layer))
        {
            if (_groundContacts > 0)
            {
                _groundContacts--;
            }
            IsGround = _groundContacts > 0;
        }
    }
    #endregion

    /// <summary>
    /// A run starts: the hero of GameData comes in with its combos, damage, HP and armor.
    /// </summary>
    private void OnStartGame()
    {
        var gameData = SingletonBind<GameData>.Instance;
        var hero = gameData.CurrentPlayer;
        for (int i = 0; i < _heroes.Length; i++)
        {
            _heroes[i].gameObject.SetActive(i == hero.ID);
        }
        Attack = _heroes[hero.ID];
        GameData.ComboData.InitCombo();

        _speed = hero.Speed;
        DameBase = gameData.GetPlayerCurrentDamage() * (1f + _itemDamage / 100f);
        _maxHp = gameData.GetPlayerCurrentHP();
        _armor = hero.GetCurrentLevel(false).Armor + _itemArmor;
        _itemArmor = 0f;
        _itemDamage = 0f;
        ResetLife();
        SetFacing(false);
        GetComponent<PlayerInput>().SetInputState(true);
    }

    private void ResetLife()
    {
        StopDash();
        StopDelayShowGameover();
        if (_knockdown != null)
        {
            StopCoroutine(_knockdown);
            _knockdown = null;
        }
        if (_stun != null)
        {
            StopCoroutine(_stun);
            _stun = null;
        }
        Attack.StopAttackCoroutine();

        IsLive = true;
        _currentHp = _maxHp;
        State.Reset();
        Knowndown = false;
        IsUlti = false;
        IsSkillAttack = false;
        IsSkillXXHXAttack = false;
        IsLockDashAndJump = false;
        CanRotateOnAttack = false;
        UseAttackGravity = true;
        isAttacktypeAAHRplayer3 = false;
        isPlayer5UseUlti = false;
        ResetCombo();
        IndicatorBar.Active = false;
        Attack.AniGhost.ghostingEnabled = false;
        Rigid.velocity = Vector2.zero;
        Rigid.gravityScale = DefaultGravity;
        Attack.SetAnimation(0, PlayerAnimationName.Idle, true);
    }

    #region Move
    public void MoveLeft()
    {
        Move(-1);
    }

    public void MoveRight()
    {
        Move(1);
    }

    private void Move(int direction)
    {
        if (!IsLive || State.IsStun || State.IsKnowndown || State.IsDashing)
        {
            return;
        }

        if (State.IsAttacking && !State.CanMoveOnAttack)
        {
            if (CanRotateOnAttack)
            {
                SetFacing(direction < 0);
            }
            StopRunSound();
            return;
        }

        SetFacing(direction < 0);
        Rigid.velocity = new Vector2(direction * _speed, Rigid.velocity.y);
        if (IsGround)
        {
            PlayRunSound();
        }
        else
        {
            StopRunSound();
        }
    }

    /// <summary>
    /// A step forward, on the Step event of an attack animation.
    /// </summary>
    public void MoveForward()
    {
        Transform.position += Vector3.right * Direction * _stepDistance;
    }

    public void StopRun()
    {
        State.IsMoveLeft = false;
        State.IsMoveRight = false;
        Rigid.velocity = new Vector2(0f, Rigid.velocity.y);
        StopRunSound();
    }

    private void PlayRunSound()
    {
        if (_isRunSoundPlaying)
        {
            return;
        }
        _isRunSoundPlaying = true;
        _runSound.Play();
    }

    public void StopRunSound()
    {
        if (!_isRunSoundPlaying)
        {
            return;
        }
        _isRunSoundPlaying = false;
        _runSound.Stop();
    }

    private int Direction => IsFacingLeft ? -1 : 1;

    /// <summary>
    /// The hero's skeleton is mirrored to face left.
    /// </summary>
    private void SetFacing(bool left)
    {
        IsFacingLeft = left;
        var scale = Attack.transform.localScale;
        scale.x = Mathf.Abs(scale.x) * Direction;
        Attack.transform.localScale = scale;
    }

    private bool IsGroundLayer(int layer)
    {
        return ((int)GroundMask & (1 << layer)) != 0;
    }

    /// <summary>
    /// Idle, run or jump, while nothing else drives the skeleton.
    /// </summary>
    private void UpdateAnimation()
    {
        if (State.IsAttacking || State.IsDashing || State.IsTakeHit || State.IsKnowndown || State.IsStun || IsUlti)
        {
            return;
        }

        string animationName = !IsGround ? PlayerAnimationName.Jump
            : State.IsMoveLeft || State.IsMoveRight ? PlayerAnimationName.Run
            : PlayerAnimationName.Idle;
        if (Attack.Ani.AnimationName != animationName)
        {
            Attack.SetAnimation(0, animationName, animationName != PlayerAnimationName.Jump);
        }
    }
    #endregion

    #region Dash
    /// <summary>
    /// A dash after two hits is the X-X-D attack; otherwise the hero dashes ahead, dodging the
    /// enemies' attacks, and an attack during or just after it is the dash attack.
    /// </summary>
    public void PlayerDash()
    {
        if (!IsLive || IsLockDashAndJump || IsUlti || State.IsDashing || State.IsTakeHit || State.IsKnowndown
            || State.IsStun || (State.IsAttacking && !State.CanSwitchAttack))
        {
            return;
        }

        CheckResetCombo();
        if (CountAttack == 2 && GameData.ComboData.CanUseXXD)
        {
            XXDAttack();
            return;
        }

        StopAttack();
        Attacks.Add(AttackType.Dash);
        SingletonMono<RecommendCombo>.Instance.ResearchCombo(AttackType.Dash);
        _dash = StartCoroutine(Dash());
    }

    private IEnumerator Dash()
    {
        State.IsDashing = true;
        State.CanDashAttack = GameData.ComboData.CanUseDX;
        Attack.AniGhost.ghostingEnabled = true;
        Attack.SetAnimation(0, PlayerAnimationName.Dash, false);
        StopRunSound();
        Rigid.gravityScale = 0f;

        yield return StartCoroutine(MoveAhead(_dashSpeed, _dashTime));

        EndDash();
        yield return new WaitForSeconds(_dashAttackTime);
        State.CanDashAttack = false;
        _dash = null;
    }

    private void EndDash()
    {
        Rigid.velocity = new Vector2(0f, 0f);
        Rigid.gravityScale = DefaultGravity;
        State.IsDashing = false;
        Attack.AniGhost.ghostingEnabled = false;
    }

    private void StopDash()
    {
        if (_dash == null)
        {
            return;
        }
        StopCoroutine(_dash);
        _dash = null;
        EndDash();
    }

    /// <summary>
    /// Keeps the hero going ahead at speed for time seconds.
    /// </summary>
    private IEnumerator MoveAhead(float speed, float time)
    {
        float passed = 0f;
        while (passed < time)
        {
            Rigid.velocity = new Vector2(Direction * speed, 0f);
            passed += Time.deltaTime;
            yield return null;
        }
        Rigid.velocity = new Vector2(0f, Rigid.velocity.y);
    }

    private void DashAttack()
    {
        StopDash();
        State.CanDashAttack = false;
        CountAttack = 0;
        Attacks.Add(AttackType.DashAttack);
        SingletonMono<RecommendCombo>.Instance.ResearchCombo(AttackType.DashAttack);
        AttackFront(GameData.ComboData.ComboDX.DamageBonus, GameData.ComboData.ComboDX.Value[0]);
        SingletonBind<CameraController>.Instance.SetSlomotion(AttackType.DashAttack);
        Attack.DoDXAttack();
    }

    private void XXDAttack()
    {
        StopDash();
        CountAttack = 0;
        Attacks.Add(AttackType.XXDAttack);
        SingletonMono<RecommendCombo>.Instance.ResearchCombo(AttackType.XXDAttack);
        Attack.XXDAttack();
    }

    /// <summary>
    /// The X-X-D dash of the first three heroes: through the enemies, dodging, then back to idle.
    /// </summary>
    public IEnumerator DashWithDam()
    {
        State.IsDashing = true;
        Attack.AniGhost.ghostingEnabled = true;
        yield return StartCoroutine(MoveAhead(_dashSpeed, _dashTime));
        State.IsDashing = false;
        Attack.AniGhost.ghostingEnabled = false;
        Attack.ResetAttack();
    }

    /// <summary>
    /// The fifth hero's X-X-D dash: everything it passes through is struck again at its end.
    /// </summary>
    public IEnumerator DashWithDam2()
    {
        var start = (Vector2)Transform.position;
        State.IsDashing = true;
        Attack.AniGhost.ghostingEnabled = true;
        yield return StartCoroutine(MoveAhead(_dashSpeed, _dashTime));
        State.IsDashing = false;
        Attack.AniGhost.ghostingEnabled = false;

        var distance = Mathf.Abs(Transform.position.x - start.x) + _attackRange;
        var direction = IsFacingLeft ? Vector2.left : Vector2.right;
        foreach (var hit in Physics2D.BoxCastAll(start, _attackBox, 0f, direction, distance, _attackMask))
        {
            HitTarget(hit.collider, PlayerDam * GameData.ComboData.ComboXXD.DamageBonus, _hitKnockdown);
        }
        Attack.ResetAttack();
    }

    /// <summary>
    /// The lunge of a dash attack: after delay, the hero goes ahead at speed for a dash's time.
    /// </summary>
    public IEnumerator DashAttackMove(float delay = 0.1f, float speed = 10f)
    {
        yield return new WaitForSeconds(delay);
        yield return StartCoroutine(MoveAhead(speed, _dashTime));
    }
    #endregion

    #region Attack and combo
    /// <summary>
    /// An attack press: the dash attack just after a dash, the last X of a charged X-X-H-X, or the
    /// next hit of the combo, on the ground or in the air.
    /// </summary>
    public void AddAction()
    {
        if (!IsLive || IsUlti || State.IsTakeHit || State.IsKnowndown || State.IsStun)
        {
            return;
        }

        if (State.CanDashAttack && GameData.ComboData.CanUseDX)
        {
            _comboTime = Time.time;
            DashAttack();
            return;
        }

        if (State.IsDashing || (State.IsAttacking && !State.CanSwitchAttack))
        {
            return;
        }

        _comboTime = Time.time;
        EventDispatcher.Dispatch(EventKey.OnCharacterAttack);

        if (Attacks.Count > 0 && Attacks[Attacks.Count - 1] == AttackType.XXHXAttack)
        {
            Attack.DoXXHXEnd();
            return;
        }

        // Without the X-X-X combo the chain stops at two hits.
        int maxHits = GameData.ComboData.CanUseXXX ? 3 : 2;
        if (CountAttack >= maxHits)
        {
            ResetCombo();
        }
        CountAttack++;
        StopRunSound();

        switch (CountAttack)
        {
            case 1:
                if (IsGround) Attack.GroundAttack1();
                else Attack.JumpAttack1();
                break;
            case 2:
                if (IsGround) Attack.GroundAttack2();
                else Attack.JumpAttack2();
                break;
            default:
                if (IsGround) Attack.GroundAttack3();
                else Attack.JumpAttack3();
                break;
        }
    }

    /// <summary>
    /// On a new press, a combo left alone longer than GameConfig.TimeToResetCombo after its last hit
    /// starts over.
    /// </summary>
    public void CheckResetCombo()
    {
        if (IsResetCombo && Time.time - _comboTime > GameConfig.TimeToResetCombo)
        {
            ResetCombo();
        }
        IsResetCombo = false;
    }

    public void ResetCombo()
    {
        CountAttack = 0;
        Attacks.Clear();
        IsResetCombo = false;
        _comboTime = Time.time;
    }

    /// <summary>
    /// Hits what stands in front of the hero with the hero's damage times damageBonus.
    /// </summary>
    public void AttackFront(float damageBonus)
    {
        AttackFront(damageBonus, _hitKnockdown);
    }

    public void AttackFront(float damageBonus, float knockdown)
    {
        var direction = IsFacingLeft ? Vector2.left : Vector2.right;
        foreach (var hit in Physics2D.BoxCastAll(HeartTrans.position, _attackBox, 0f, direction, _attackRange, _attackMask))
        {
            HitTarget(hit.collider, PlayerDam * damageBonus, knockdown);
        }
    }

    /// <summary>
    /// Tags: "E" is an enemy, "O" a breakable object, "B" a boss trigger.
    /// </summary>
    private void HitTarget(Collider2D obj, float dam, float knockdown)
    {
        if (obj.tag.Equals("E"))
        {
            var enemy = obj.GetComponent<Enemy>();
            enemy.HitDam(dam);
            enemy.EnemyKnockdown(knockdown);
            PageManager.Instance.HitControl.UpdateText();
        }
        else if (obj.tag.Equals("O"))
        {
            obj.GetComponent<BaseObj>().OnHit();
        }
        else if (obj.tag.Equals("B") && obj.GetComponent<BossTrigger>() != null)
        {
            obj.GetComponent<BossTrigger>().Boss.HitDam(dam, false);
            PageManager.Instance.HitControl.UpdateText();
        }
    }

    /// <summary>
    /// Stops the attack in progress and closes the combo.
    /// </summary>
    public void StopAttack()
    {
        EndAttackState();
        ResetCombo();
    }

    private void EndAttackState()
    {
        Attack.StopAttackCoroutine();
        State.IsAttacking = false;
        State.CanSwitchAttack = true;
        State.IsJumpAttack = false;
        State.CanMoveOnAttack = false;
        // A stopped D-X strike never reaches its damage frame, which ends its dash.
        State.IsDashing = false;
        Attack.AniGhost.ghostingEnabled = false;
    }

    /// <summary>
    /// Ends the hold-release charge before its full time.
    /// </summary>
    public void StopSkill()
    {
        if (!IsSkillAttack)
        {
            return;
        }
        IsSkillAttack = false;
        IsLockDashAndJump = false;
        IndicatorBar.Active = false;
        Attack.CheckRemoveEffectLoopPlayer2();
        EndAttackState();
    }

    /// <summary>
    /// Ends the X-X-H charge before its full time; the two hits before it still count.
    /// </summary>
    public void StopXXHXSkill()
    {
        if (!IsSkillXXHXAttack)
        {
            return;
        }
        IsSkillXXHXAttack = false;
        isAttacktypeAAHRplayer3 = false;
        IsLockDashAndJump = false;
        IndicatorBar.Active = false;
        Attack.CheckRemoveEffectLoopPlayer2();
        EndAttackState();
    }

    /// <summary>
    /// The first hero's hold-release: its slash flies ahead.
    /// </summary>
    public void Player1HoldXAttack()
    {
        var slash = EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.DashTrigger);
        slash.GetComponent<PlayerAttackTriggerFollowEffect>()
            .Init(PlayerDam * GameData.ComboData.ComboXH.DamageBonus, _hitKnockdown);
        slash.position = Transform.position;
        slash.localScale = new Vector3(Direction, 1, 1);
        var move = slash.GetComponent<EffectMove>();
        move.Velocity = new Vector2(Direction * move.Speed, 0);
    }

    /// <summary>
    /// The second hero's hold-release: a lunge ahead.
    /// </summary>
    public void Player2HoldXAttack()
    {
        StartCoroutine(DashAttackMove(0f, _dashSpeed));
    }

    /// <summary>
    /// The third hero's hold-release: arrows for as long as its looping end plays.
    /// </summary>
    public void Player3HoldXAttack()
    {
        StartCoroutine(ShootArrows(PlayerAnimationName.XHEndDuration * 2));
    }

    private IEnumerator ShootArrows(float time)
    {
        float start = Time.time;
        while (Time.time - start < time)
        {
            ShootArrow(PlayerDam * GameData.ComboData.ComboXH.DamageBonus, false);
            yield return new WaitForSeconds(_player3ArrowInterval);
        }
    }

    private void ShootArrow(float dam, bool isUltimate)
    {
        var arrow = PlayerBulletManager.Instance.Spawner.Spawn(PlayerBulletManager.Instance.Player3UltiArrowPrefab);
        arrow.position = HeartTrans.position;
        arrow.localScale = new Vector3(Direction, 1, 1);
        arrow.GetComponent<PlayerAttackTriggerFollowEffect>().Init(dam, 0, isUltimate);
        var move = arrow.GetComponent<EffectMove>();
        move.Velocity = new Vector2(Direction * move.Speed, 0);
    }
    #endregion

    #region Ultimate and special attack
    /// <summary>
    /// The ultimate button.
    /// </summary>
    public void PlayerPressSkill()
    {
        if (!IsLive || IsUlti || !GameData.ComboData.CanUseUlti || State.IsTakeHit || State.IsKnowndown
            || State.IsStun || State.IsDashing)
        {
            return;
        }

        StopSkill();
        StopXXHXSkill();
        StopAttack();
        StopRunSound();
        IsUlti = true;
        int heroId = SingletonBind<GameData>.Instance.CurrentPlayer.ID;
        isPlayer5UseUlti = heroId == 4;
        SingletonBind<CameraController>.Instance.SetSlomotion(AttackType.Ultimate);
        Attack.Ulti();
        if (heroId == 1)
        {
            StartCoroutine(SpawnPlayer2Ulti());
        }
    }

    /// <summary>
    /// The second hero's ultimate strikes as its sound and shake come.
    /// </summary>
    private IEnumerator SpawnPlayer2Ulti()
    {
        yield return new WaitForSeconds(_player2UltiDelay);
        PlayerBulletManager.Instance.Spawner.Spawn(PlayerBulletManager.Instance.Player2UltiPrefab).position = Transform.position;
    }

    /// <summary>
    /// An attack press during the third hero's ultimate: an arrow with the ultimate's damage.
    /// </summary>
    public void Player3UltiAttack()
    {
        ShootArrow(SingletonBind<GameData>.Instance.CurrentPlayer.DamUlti, true);
    }

    /// <summary>
    /// The third hero's ultimate lasts _player3UltiTime; the bar over the hero shows the time left.
    /// </summary>
    public IEnumerator Player3UltiEnd()
    {
        IndicatorBar.Active = true;
        float passed = 0f;
        while (passed < _player3UltiTime)
        {
            IndicatorBar.Progress = 1f - passed / _player3UltiTime;
            passed += Time.deltaTime;
            yield return null;
        }
        IndicatorBar.Active = false;
        CanRotateOnAttack = false;
        Attack.HideBackBg();
        Attack.ResetAfterUlti();
    }

    /// <summary>
    /// The special button: the combo the hero has set on it (PrefData), at once.
    /// </summary>
    public void PlayerPressSpecail()
    {
        if (!IsLive || IsUlti || State.IsDashing || State.IsTakeHit || State.IsKnowndown || State.IsStun
            || (State.IsAttacking && !State.CanSwitchAttack))
        {
            return;
        }

        var combo = GameData.ComboData;
        switch (PrefData.GetSpecialAttackAssigned(SingletonBind<GameData>.Instance.CurrentPlayer.ID))
        {
            case AttackType.GroundAttack3:
                if (!combo.CanUseXXX) return;
                StopAttack();
                CountAttack = 2;
                AddAction();
                break;
            case AttackType.DashAttack:
                if (!combo.CanUseDX) return;
                StopAttack();
                DashAttack();
                break;
            case AttackType.XXDAttack:
                if (!combo.CanUseXXD) return;
                StopAttack();
                XXDAttack();
                break;
            case AttackType.XXHXAttack:
                if (!combo.CanUseXXH) return;
                StopAttack();
                Attack.DoXXHXEnd();
                break;
            case AttackType.HoldRelease:
                if (!combo.CanUseXH) return;
                StopAttack();
                Attack.HXEnd();
                break;
            case AttackType.Ultimate:
                PlayerPressSkill();
                break;
        }
    }
    #endregion

    #region Damage
    /// <summary>
    /// A hit the hero cannot dodge. Armor takes its percent off unless ignoreArmor; takeHit
    /// interrupts the hero, and an enemy's Knowndown knocks it down instead.
    /// </summary>
    public void TakeDam(Enemy enemy, float dam, bool takeHit = true, bool ignoreArmor = false)
    {
        bool knockdown = Knowndown;
        Knowndown = false;
        if (!IsLive || Immortal)
        {
            return;
        }

        if (!ignoreArmor)
        {
            dam -= dam * (_armor + BonusArmor()) / 100f;
        }
        if (dam > 0f)
        {
            _currentHp -= dam;
        }
        if (_currentHp <= 0f)
        {
            SetPlayerDie();
            return;
        }

        // The ultimate is not interrupted.
        if (IsUlti)
        {
            return;
        }

        if (knockdown)
        {
            Knockdown(KnockdownToLeft ? -1 : 1, _knockdownVelocity);
        }
        else if (takeHit)
        {
            Attack.SetTakeHitState();
        }
    }

    /// <summary>
    /// An enemy's attack, which a dash dodges.
    /// </summary>
    public void TakeDamFromEnemy(Enemy enemy, float dam, bool takeHit)
    {
        if (State.IsDashing)
        {
            Knowndown = false;
            return;
        }
        TakeDam(enemy, dam, takeHit);
    }

    /// <summary>
    /// Pushes the hero along direction (1 right, -1 left) with force; isKnockdown also knocks it
    /// down.
    /// </summary>
    public void KnockBack(float force, int direction, bool isKnockdown = false)
    {
        if (!IsLive || IsUlti)
        {
            return;
        }

        if (isKnockdown)
        {
            Knockdown(direction, Vector2.zero);
        }
        else
        {
            Attack.SetTakeHitState();
        }
        Rigid.AddForce(new Vector2(direction * force, 0f));
    }

    private void Knockdown(int direction, Vector2 velocity)
    {
        StopSkill();
        StopXXHXSkill();
        StopAttack();
        StopDash();
        if (_knockdown != null)
        {
            StopCoroutine(_knockdown);
        }
        _knockdown = StartCoroutine(KnockdownRoutine(direction, velocity));
    }

    private IEnumerator KnockdownRoutine(int direction, Vector2 velocity)
    {
        State.IsKnowndown = true;
        State.IsTakeHit = true;
        Rigid.velocity = new Vector2(direction * velocity.x, velocity.y);
        Attack.SetAnimation(0, PlayerAnimationName.Knockdown, false);
        yield return new WaitForSeconds(PlayerAnimationName.KnockdownDuration);
        State.IsKnowndown = false;
        State.IsTakeHit = false;
        _knockdown = null;
    }

    /// <summary>
    /// Frozen: no move, jump, dash or attack for _stunTime.
    /// </summary>
    private IEnumerator Stun()
    {
        StopSkill();
        StopXXHXSkill();
        StopAttack();
        StopRun();
        yield return new WaitForSeconds(_stunTime);
        State.IsStun = false;
        _stun = null;
    }

    /// <summary>
    /// A hole kills the hero; any other obstacle takes _obstacleDamage percent of its max HP.
    /// </summary>
    public void PlayerHitObstacle(bool isHole)
    {
        if (isHole)
        {
            SetPlayerDie();
        }
        else
        {
            TakeDam(null, _maxHp * _obstacleDamage / 100f, true, true);
        }
    }

    public void SetPlayerDie()
    {
        if (!IsLive)
        {
            return;
        }

        StopSkill();
        StopXXHXSkill();
        StopAttack();
        StopDash();
        StopRun();
        IsLive = false;
        _currentHp = 0f;
        IndicatorBar.Active = false;
        Rigid.velocity = Vector2.zero;
        Attack.SetAnimation(0, PlayerAnimationName.Die, false);
        GameController.IsPlaying = false;

        StopDelayShowGameover();
        _delayGameover = StartCoroutine(DelayShowGameover());
    }

    private IEnumerator DelayShowGameover()
    {
        yield return new WaitForSeconds(_delayShowGameover);
        _delayGameover = null;
        PageManager.Instance.GamePopup.ShowRevive();
    }

    public void StopDelayShowGameover()
    {
        if (_delayGameover != null)
        {
            StopCoroutine(_delayGameover);
            _delayGameover = null;
        }
    }

    /// <summary>
    /// Back to life with full HP, on the last checkpoint.
    /// </summary>
    public void Revive()
    {
        ResetLife();
        if (CountCheckPoint > 0)
        {
            Transform.position = _checkPointPosition;
        }
    }

    public void SetCheckPointPosition(Vector3 position)
    {
        _checkPointPosition = position;
        CountCheckPoint++;
    }
    #endregion

    #region Item effects
    public static void AddItemEffector(ItemKey key, ValueUnit unit, float value)
    {
        ItemEffector[key] = (unit, value);
    }

    /// <summary>
    /// An item spent on the run that starts (GameController.UseItemStartGame): the shield adds its
    /// value to the hero's armor, the blade its value in percent to the hero's damage, once the
    /// run's stats are built.
    /// </summary>
    public void UseItem(ItemGameType type, int value)
    {
        if (type == ItemGameType.Arrmor)
        {
            _itemArmor += value;
        }
        else if (type == ItemGameType.Dam)
        {
            _itemDamage += value;
        }
    }

    /// <summary>
    /// A health kit: the hero's health is full again.
    /// </summary>
    public void FillHp()
    {
        _currentHp = _maxHp;
    }

    /// <summary>
    /// The hero's damage with its item TV effects in adventure, each a share of the unmodified
    /// base as Enemy.CalculatorDamage adds an enemy's: DamageEnemy, and Frenzy below half health.
    /// </summary>
    private float CalculatorDamage(float damInput)
    {
        var oldDam = damInput;
        if (GameController.PlayMode == PlayMode.Adventure)
        {
            if (ItemEffector.ContainsKey(ItemKey.DamageEnemy))
            {
                var config = ItemEffector[ItemKey.DamageEnemy];
                damInput += config.valueUnit == ValueUnit.Percent ? oldDam * config.value / 100f : config.value;
            }

            if (_currentHp / _maxHp < .5f && ItemEffector.ContainsKey(ItemKey.Frenzy))
            {
                var config = ItemEffector[ItemKey.Frenzy];
                damInput += config.valueUnit == ValueUnit.Percent ? oldDam * config.value / 100f : config.value;
            }
        }
        return damInput;
    }

    /// <summary>
    /// The item TV's Armor in adventure, added to the hero's armor as Enemy.ApplyEffector adds an
    /// enemy's.
    /// </summary>
    private float BonusArmor()
    {
        if (GameController.PlayMode == PlayMode.Adventure && ItemEffector.ContainsKey(ItemKey.Armor))
        {
            return ItemEffector[ItemKey.Armor].value;
        }
        return 0f;
    }

    public static void EnemyAddEffector(ItemKey key, ValueUnit unit, float value)
    {
        EnemyItemEffector[key] = (unit, value);
    }

    public static void RemoveAllEffectorRNG()
    {
        ItemEffector.Clear();
        EnemyItemEffector.Clear();
    }

    public void ResetVarriableRNG()
    {
        doubleEdgeSword = false;
        terminate = false;
        PromotionGift = false;
        EnemyDamageRNG = false;
        EnemyInvisiblityRNG = false;
        EnemyFrenzyRNG = false;
        EnemyArmorRNG = false;
        EnemyEnergyRNG = false;
        EnemyImmotalRNG = false;
    }
    #endregion
}
