/*
 * A flying enemy that fires a laser whenever its EnemyFly movement completes. It aims at the
 * player's heart, or at the tower in Defence mode. A thin telegraph line shows for one second,
 * then raycasts apply damage, with canTakeDamePlayer limiting each attack to one hit across the
 * coroutines that check it. If a suitable Enemy2 stands between the player and this enemy, the
 * beam ends at that Enemy2, and a second horizontal segment runs from there for half damage.
 * CallReAttack ends the attack by spawning a bullet and resuming flight. Taking a hit cancels the
 * attack and dashes the enemy sideways, bounded by the map gates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;
using DG.Tweening;
using Sydelio.Common;

public class Enemy4Controller : EnemyController
{
    public EnemyFly MoveFly;
    public LineRenderer Line;
    public Transform AttackTrans;
    public Color NormalColor, AttackColor;

    Vector3 _targetPosition;
    int playerLayer;
    int groundPlayer;
    /// <summary>
    /// Set at the start of each attack and cleared by the first raycast that lands a hit.
    /// </summary>
    bool canTakeDamePlayer;

    int attackCount;
    [SerializeField]
    private Material[] lineMats;
    public GameObject bootspeedEffect;
    [SerializeField] private Transform endEffect;
    Vector3 _direct;

    public override void Awake()
    {
        base.Awake();
        MoveFly = GetComponent<EnemyFly>();
        // Each completed fly movement starts an attack, and CallReAttack's ResetMove starts the
        // next movement, so the two form a loop.
        MoveFly.OnMoveComplete += Attack;
        // Bit masks for the Physics2D.Raycast layer filters.
        playerLayer = 1 << LayerMask.NameToLayer("Player");
        groundLayer = 1 << LayerMask.NameToLayer ("Ground");
    }

    public override void OnEnable()
    {
        base.OnEnable();
        attackCount = 0;
        // Start, which Unity calls after the first OnEnable, fills in AttackDuration. This check
        // lets ResetMove run once that value is set, as on later re-enables.
        if (AttackDuration > 0f)
        {
            MoveFly.ResetMove();
        }
        Line.enabled = false;
        bootspeedEffect.gameObject.SetActive(false);
        endEffect.gameObject.SetActive(false);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Line.enabled = false;
        bootspeedEffect.gameObject.SetActive(false);
        endEffect.gameObject.SetActive(false);
    }

    public override void Start()
    {
        base.Start();
        AttackDuration = GameHelper.GetAnimationLeng(Ani.Ani, "Attack_01");
        bootspeedEffect.gameObject.SetActive(false);
        endEffect.gameObject.SetActive(false);
    }

    public override IEnumerator RunEnemyActions()
    {
        State.IsNearTarget = false;
        // Flight stays off during the wait and the base routine, then resumes.
        MoveFly.enabled = false;
        Ani.SetIdleState();
        yield return GameConfig.WaitForSeconds1;
        yield return base.RunEnemyActions();
        MoveFly.enabled = true;
    }

    public override void Update()
    {
        base.Update();
    }

    public void Attack()
    {
        if (!State.IsAttaking && IsLive)
        {
            State.IsDelayAttack = true;
            State.IsAttaking = true;
            if(GameController.PlayMode == PlayMode.Defence){
                // In Defence mode the aim point is 2 units above the tower. The beam end is pushed
                // 30 units out along the normalized direction: a direction of (3,4) becomes
                // (0.6,0.8), so the end sits at AttackTrans + (18,24).
                _direct = DefenseModeController.Instance.TowerTrans.position - AttackTrans.position + Vector3.up * 2;
            }else _direct = PlayerController.Instance.HeartTrans.position - AttackTrans.position;
            _direct.Normalize();
            _targetPosition = AttackTrans.position + _direct * 30f;
            canTakeDamePlayer = true;
            ViewLazerDetect();
            Ani.SetAttack1State();
            _corattack = StartCoroutine(CallReAttack());
        }
    }

    Coroutine _corattack;

    public IEnumerator CallReAttack()
    {
        // With AttackDuration = 2, the color fades over 1.5 s and the bullet spawns at 1.9 s.
        // IsDelayAttack then stays set through the WaitForSeconds1 yield.
        Line.material.DOColor(AttackColor, AttackDuration - .5f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(AttackDuration - 0.1f);
        Line.enabled = false;
        SoundController.PlaySoundEffect(SoundController.Instance.Enemy3Attack);
        EnemyBullet bullet = EnemyManager.Instance.SpawnBullet4().GetComponent<EnemyBullet>();
        bullet.SetOwner(this);
        bullet.damage = Damage1;
        yield return new WaitForSeconds(0.02f);
       
        MoveFly.ResetMove();
        State.IsAttaking = false;
        State.IsNearTarget = false;
        yield return GameConfig.WaitForSeconds1;
        State.IsDelayAttack = false;
    }

    public override void HitDam(float dam, bool backDam, bool isUltimate = false)
    {
        base.HitDam(dam, backDam, isUltimate);
        if (State.IsAttaking)
        {
            // A hit during an attack stops its timeline and clears both flags, so the next
            // completed movement can attack again.
            StopCoroutine(_corattack);
            endEffect.gameObject.SetActive(false);
            State.IsAttaking = false;
            State.IsDelayAttack = false;
            MoveFly.ResetMove();
            Line.enabled = false;
        }
        
        // Stops any dash or other transform tween still running, so the new dash starts from the
        // current position.
        transform.DOKill();
        var direct = player.transform.position.x < Trans.position.x;
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(BootspeedEffect());
            // The dash length is the smaller gap to either gate minus 1, floored at 0 and capped
            // at distanceSatna. Example: gates at -8 and 8 with the enemy at 6 give 13 and 1. The
            // dash is therefore 1, moving away from the player to x = 7 (if the player is to the
            // left) in 0.25 s.
            float distance1 = Mathf.Abs(Trans.position.x - MapManager.Instance.Gate1.transform.position.x) - 1f;
            float distance2 = Mathf.Abs(Trans.position.x - MapManager.Instance.Gate2.transform.position.x) - 1f;
            distance1 = distance1 < 0 ? 0 : distance1;
            distance2 = distance2 < 0 ? 0 : distance2;
            float distance = distance1 < distance2 ? distance1: distance2;
            distance = distance > distanceSatna ? distanceSatna : distance;
            Trans.DOMoveX(direct ? Trans.position.x + distance : Trans.position.x - distance , 0.25f);
        }
    }

    IEnumerator BootspeedEffect(){
        bootspeedEffect.SetActive(true);
        yield return new WaitForSeconds(.3f);
        bootspeedEffect.SetActive(false);
    }
    public void ViewLazerDetect()
    {
        var res = FindEnemy2();
        // Both coroutine pairs start here. ShootLazerEffectShield starts after ShootLazerEffect,
        // so it overwrites the line's third point with the far horizontal end.
        if (res.Item1)
        {
            _targetPosition = res.Item2;
            EventDispatcher.Dispatch(EventKey.E4FrireShield);
            StartCoroutine(ShootLazerEffect());
            StartCoroutine(ShootLazerRaycast());
            // Direction 1 means the target lies to this enemy's left. The second segment then runs
            // to x = 500 and its raycast points right, back toward this enemy's side. The segment
            // sits at the player's height.
            int direction = Trans.position.x > _targetPosition.x? 1 : -1;
            if (direction == 1)
            {
                StartCoroutine(ShootLazerEffectShield(new Vector2(500, playerTrans.position.y)));
                StartCoroutine(ShootLazerRaycastShield(res.Item2, direction));
            }
            else
            {
                StartCoroutine(ShootLazerEffectShield(new Vector2(-500, playerTrans.position.y)));
                StartCoroutine(ShootLazerRaycastShield(res.Item2, direction));
            }
            return;
        }
        StartCoroutine(ShootLazerEffect());
        StartCoroutine(ShootLazerRaycast());
        // Only attacks without a blocking Enemy2 are counted.
        attackCount += 1;
         
    }

    void AttackSkill()
    {
        StartCoroutine(ShootSkillLazerEffect());
        StartCoroutine(ShootSkillLazerRaycast());
    }

    private IEnumerator ShootLazerEffect()
    {
        Line.enabled = true;
        // These edits go to the shared material assets in lineMats, so every renderer using them
        // sees the change.
        Line.sharedMaterial = lineMats[0];
        Line.widthMultiplier = .03f;
        Line.sharedMaterial.color = NormalColor;
        Line.SetPosition(0, AttackTrans.position);
        Line.SetPosition(1, _targetPosition);
        // The third point matches the second, so the line draws as a single segment.
        Line.SetPosition(2, _targetPosition);
        yield return Yielder.Get(1f);
        Line.sharedMaterial = lineMats[1];
        Line.widthMultiplier = .5f;
        Line.sharedMaterial.DOColor(AttackColor, AttackDuration - 1f).SetEase(Ease.Linear);
        // Example with AttackDuration = 3: a 1 s thin telegraph, then the color fades over 2 s.
        // The width eases from 0.5 to 0.45 over 1.1 s, then to 0 over 1.9 s.
        DOTween.To(()=>Line.widthMultiplier,(value)=>Line.widthMultiplier = value, .45f,AttackDuration - 1.9f).OnComplete(()=>DOTween.To(()=>Line.widthMultiplier,(value)=>Line.widthMultiplier = value, 0,1.9f));
        yield return Yielder.Get(AttackDuration - 1f);
        DOTween.To(()=>Line.widthMultiplier,(value)=>Line.widthMultiplier = value, .03f,AttackDuration  - 1.5f);
    }
    
    private IEnumerator ShootLazerEffectShield(Vector2 pos2)
    {
        Line.enabled = true;
        Line.sharedMaterial = lineMats[0];
        Line.widthMultiplier = .03f;
        Line.sharedMaterial.color = NormalColor;
        Line.SetPosition(0, AttackTrans.position);
        Line.SetPosition(1, _targetPosition);
        Line.SetPosition(2, pos2);
        yield return Yielder.Get(1.5f);
        Line.sharedMaterial = lineMats[1];
        Line.widthMultiplier = .5f;
        Line.sharedMaterial.DOColor(AttackColor, AttackDuration - .5f).SetEase(Ease.Linear);
        
       
    }

    IEnumerator ShootLazerRaycast()
    {
        // The one-second wait matches the telegraph, so damage lands just as the thick beam
        // appears.
        yield return Yielder.Get(1f);
        RaycastHit2D hit = Physics2D.Raycast(AttackTrans.position,
            _targetPosition - AttackTrans.position, 20f, playerLayer);
        RaycastHit2D hit1 = Physics2D.Raycast(AttackTrans.position,
            _targetPosition - AttackTrans.position, 20f, groundLayer);
        if (hit.collider != null && canTakeDamePlayer)
        {
            if(GameController.PlayMode == PlayMode.Defence){
                var tower = hit.collider.GetComponent<TowerController>();
                if(tower != null){
                    tower.TakeDam(Damage1);
                }
                // The flag is cleared whenever the ray hits the player layer, even if the collider
                // has no damage component.
                canTakeDamePlayer = false;
            }else{
                var player = hit.collider.GetComponent<PlayerController>();
                if (player != null)
                {
                    player.TakeDam(this, Damage1);
                }
                canTakeDamePlayer = false;
            }
            
        }

        // The end effect is placed at the ground hit only while the attack is running and no
        // Enemy2 blocks the beam.
        if (hit1.collider != null && gameObject.activeInHierarchy && State.IsAttaking && !FindEnemy2().Item1)
        {
            endEffectActive =  StartCoroutine(ActiveEndLazerEffect(hit1.point));
        }
        else
        {
            endEffect.gameObject.SetActive(false);
        }
        
    }

    private Coroutine endEffectActive;
    /// <summary>
    /// Moves the end effect to the given point, then hides it after 0.8 s.
    /// </summary>
    IEnumerator ActiveEndLazerEffect(Vector2 transform)
    {
        endEffect.position = transform;
        yield return new WaitForSeconds(.8f);
        endEffect.gameObject.SetActive(false);
        
    }
    
    IEnumerator ShootLazerRaycastShield(Vector2 posShoot, float direc)
    {
        yield return Yielder.Get(1f);
        // The ray starts at the Enemy2 point and runs 20 units horizontally. Damage1/2 is applied
        // only if the main ray has not already used up the attack's hit.
        RaycastHit2D hit = Physics2D.Raycast(posShoot,
            Vector2.right *direc, 20f, playerLayer);
        if (hit.collider != null && canTakeDamePlayer)
        {
            if(GameController.PlayMode == PlayMode.Defence) {
                var tower = hit.collider.GetComponent<TowerController>();
                if(tower != null){
                    tower.TakeDam(Damage1/2);
                }
                canTakeDamePlayer = false;
            }else{
                var player = hit.collider.GetComponent<PlayerController>();
                player.TakeDam(this, Damage1/2);
                canTakeDamePlayer = false;
            }
            
        }
        yield return Yielder.Get(.8f);
        // The stop event follows 1.8 s after E4FrireShield was dispatched.
        EventDispatcher.Dispatch(EventKey.E4StopFireShield);
    }

    private IEnumerator ShootSkillLazerEffect()
    {
        Line.enabled = true;
        Line.sharedMaterial = lineMats[1];
        Line.widthMultiplier = .5f;
        Line.SetPosition(0, AttackTrans.position);
        Line.SetPosition(1, _targetPosition);
        float dur = 3f;
        int direction = Trans.position.x > _targetPosition.x? 1 : -1;
        // The sweep moves 0.4 units every 0.05 s for 3 s, which is 60 steps and 24 units. It
        // travels further along the beam's side, away from this enemy.
        while (dur > 0)
        {
            if (direction == 1)
                _targetPosition = new Vector3(_targetPosition.x -.4f, _targetPosition.y, 0f);
            else
                _targetPosition = new Vector3(_targetPosition.x + .4f, _targetPosition.y, 0f);
            
            Line.SetPosition(1, _targetPosition);
            dur -= .05f;
            yield return Yielder.Get(.05f);
        }
    }
    
    private IEnumerator ShootSkillLazerRaycast()
    {
        var timeFisrt = DateTime.Now;
        int second = timeFisrt.Second;
        int direction = Trans.position.x > _targetPosition.x? 1 : -1;
        // Each 0.05 s tick that hits deals damage: Damage1/4 to the tower or Damage1/10 to the
        // player. This loop never checks canTakeDamePlayer. It ends by comparing the Second field
        // of DateTime.Now with the starting one against AttackDuration.
        do
        {
            if (direction == 1)
                _targetPosition = new Vector3(_targetPosition.x - .4f, _targetPosition.y, 0f);
            else
                _targetPosition = new Vector3(_targetPosition.x + .4f, _targetPosition.y, 0f);
            RaycastHit2D hit = Physics2D.Raycast(AttackTrans.position,
                _targetPosition - AttackTrans.position, 20f, playerLayer);
            if (hit.collider != null )
            {
                if(GameController.PlayMode == PlayMode.Defence){
                    var tower = hit.collider.GetComponent<TowerController>();
                    tower.TakeDam(Damage1/4);
                    canTakeDamePlayer = false;
                }else{
                    var player = hit.collider.GetComponent<PlayerController>();
                    player.TakeDam(this, Damage1/10);
                    canTakeDamePlayer = false;
                }
            }
            yield return Yielder.Get(.05f);
            timeFisrt = DateTime.Now;
        } while (timeFisrt.Second - second < AttackDuration);
    }

    public override void EnemyDie(DieType dieType = DieType.OutofBlood)
    {
        Line.enabled = false;
        base.EnemyDie(dieType);
        // Flight is turned off after the base death handling.
        MoveFly.enabled = false;
    }

    /// <summary>
    /// ContextMenu lets this be run from the component's Inspector menu in the Unity editor.
    /// </summary>
    [ContextMenu("Test Hit Dam")]
    public void TestHitDam()
    {
        HitDam(1f, false, false);
    }
    protected Tuple<bool, Vector2> FindEnemy2()
    {
        // Returns "none found" when there is no scene and no mode controller to take an enemy list
        // from.
        if (SceneInforObj.CurScene == null && AdventureModeController.Instance == null && DefenseModeController.Instance == null)
        {
            return new Tuple<bool, Vector2>(false, Vector2.zero);
        }
        var pos = Trans.position;
        var posPlayer = player.Transform.position;
        // Matches the first active Enemy2 that is on the far side of the player from this enemy,
        // faces the player and stands at least 1.5 units from it. Example: Enemy2 at x = 2 facing
        // right, player at 5, this enemy at 9 gives the point (2.7, y).
        var enemy2 = GetEnemies().Find(e => e.EType == EnemyType.Enemy2 && e.isActiveAndEnabled 
                                                                       && ( e.Trans.position.x < posPlayer.x && pos.x > posPlayer.x && !e.GetComponent<EnemyMove2>().IsFacingLeft
                                                                       || e.Trans.position.x > posPlayer.x && pos.x < posPlayer.x && e.GetComponent<EnemyMove2>().IsFacingLeft)
                                                                       && Mathf.Abs(posPlayer.x - e.transform.position.x) >= 1.5f);
        if (enemy2 == null) return new Tuple<bool, Vector2>(false, Vector2.zero);
        if (enemy2.Trans.position.x > posPlayer.x)
            return new Tuple<bool, Vector2>(true, new Vector2(enemy2.Trans.position.x - .7f, enemy2.Trans.position.y));
        return new Tuple<bool, Vector2>(true, new Vector2(enemy2.Trans.position.x + .7f, enemy2.Trans.position.y));
    }

    private List<Enemy> GetEnemies()
    {
        // Play modes other than these three return null.
        if (GameController.PlayMode == PlayMode.Normal)
        {
            return SceneInforObj.CurScene.Enemies;
        }
        if (GameController.PlayMode == PlayMode.Adventure)
        {
            return AdventureModeController.Instance.Enemies;
        }
        if(GameController.PlayMode == PlayMode.Defence){
            return DefenseModeController.Instance.EnemiesInWave;
        }
        return null;
    }
}
