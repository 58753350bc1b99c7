/*
 * Runs a teleporting dash enemy in a loop. Whenever it is not attacking, Update starts
 * AttackCorou, which shows the enemy, makes it damageable and moves it beside the target through
 * CaculatorPosTele. ShowBeforeAttack then turns it toward the player, idles for one second and
 * plays the attack. CaculatorPosTele also sets one of attackA, attackB and attackC, and NewAttack
 * reads that flag to start the matching dash. HideAfterAttack ends each dash by hiding the enemy,
 * then clears State.IsAttaking two seconds later so the next loop can begin.
 */
using System.Collections;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using Event = Spine.Event;

public class Enemy13Controller : EnemyController
{
    public SkeletonAnimation Anim;
    public GameObject BulletPrefab;

    public float AttackRate = 2f;

    public float RangAttack = 0.3f;

    [SerializeField] [SpineAnimation] private string _attack = "Attack";
    [SerializeField] [SpineAnimation] private string _knowDown = "Knowdown";
    [SerializeField] [SpineAnimation] private string _idle = "Idle";
    [SerializeField] [SpineAnimation] private string _moving = "Moving";
    [SerializeField] [SpineAnimation] private string _takeHit = "TakeHit";
    /// <summary>
    /// Length in seconds of the attack window that every dash coroutine uses. The first 0.593 s is
    /// a wind-up, which leaves about 0.374 s of movement.
    /// </summary>
    private float _attackDuration = 0.967f;
    public Transform AttackPosition;


    /// <summary>
    /// Scale captured in Awake, plus its x-mirrored copy. The facing methods swap Anim's localScale
    /// between these two.
    /// </summary>
    private Vector3 _defaultScale;
    private Vector3 _invertScale;
    public bool IsFacingLeft = false;

    public LayerMask GroundMask;
    public float LastTimeAttack = 0f;

    private Vector3 _startPosition;
    private MeshRenderer _render;
    private Collider2D _collider2D;

    public float AttackMoveSpeed = 3f;
    public float MoveSpeed = 1f;
    private Vector3 _velocity = Vector3.zero;

    /// <summary>
    /// Caches both facing scales from the skeleton's starting scale; for example, (1, 1, 1) gives
    /// an inverted scale of (-1, 1, 1). Also caches the renderer and collider that the attack loop
    /// toggles to show and hide the enemy.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        _defaultScale = Anim.transform.localScale;
        _invertScale = _defaultScale;
        _invertScale.x = -_invertScale.x;
        _render = Anim.GetComponent<MeshRenderer>();
        _collider2D = GetComponent<Collider2D>();
    }

    /// <summary>
    /// Resets to the default facing and the looping movement animation before handing control to
    /// the base action routine.
    /// </summary>
    public override IEnumerator RunEnemyActions()
    {
        ResetFacing();
        Anim.loop = true;
        Anim.AnimationName = _moving;
        return base.RunEnemyActions();
    }

    /// <summary>
    /// The attack loop is driven from here. Any frame where the enemy is not attacking sets the
    /// flag before calling Attack, so no second loop can start until HideAfterAttack clears it.
    /// </summary>
    public override void Update()
    {
        base.Update();
        if (State.IsAttaking)
        {
            return;
        }

        if (!State.IsAttaking)
        {
            State.IsAttaking = true;
            Attack();
        }
    }

    public void ResetFacing()
    {
        Anim.transform.localScale = _defaultScale;
        IsFacingLeft = false;
    }

    public void SetFacingLeft()
    {
        Anim.transform.localScale = _invertScale;
        IsFacingLeft = true;
    }

    public void SetFacingRight()
    {
        Anim.transform.localScale = _defaultScale;
        IsFacingLeft = false;
    }

    /// <summary>
    /// Coroutines cannot start on an inactive object, so the loop is skipped while the enemy is
    /// disabled in the hierarchy.
    /// </summary>
    public void Attack()
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(AttackCorou());
        }
    }

    private IEnumerator AttackCorou()
    {
        // Brings the enemy back into play before the teleport. It shows the health bar and mesh,
        // makes the body dynamic with zero velocity, and turns the collider and damage back on.
        HpBar.gameObject.SetActive(true);
        Rigid.bodyType = RigidbodyType2D.Dynamic;
        Rigid.velocity = Vector2.zero;
        _collider2D.enabled = true;
        _canHitDam = true;
        State.IsAttaking = true;
        _render.enabled = true;
        // Resets the flash colour so the enemy reappears without a hit tint.
        _render.material.SetColor("_Black", Color.black);
        // The teleport is computed in this same call. Every branch of CaculatorPosTele sets
        // compleCaculatorPos, which releases the wait below.
        CaculatorPosTele();
        yield return new WaitUntil(() => compleCaculatorPos == true);
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(ShowBeforeAttack());
        }
    }

    public override void EnemyHitDamAnimation()
    {
        PlayBlinkAnim();
    }

    /// <summary>
    /// Gate checked by HitDam. It is true while the enemy is shown and attacking, and false once
    /// HideAfterAttack hides it.
    /// </summary>
    private bool _canHitDam;

    /// <summary>
    /// Each CaculatorPosTele call leaves exactly one of these three set, and that flag chooses
    /// which dash NewAttack starts.
    /// </summary>
    private bool attackA = false;
    private bool attackB = false;
    private bool attackC = false;
    private bool compleCaculatorPos = false;

    /// <summary>
    /// Sets the material's _Black colour back to black each time the object is enabled, so it
    /// starts without the hit flash tint.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        _render.material.SetColor("_Black", Color.black);
    }

    /// <summary>
    /// After half a second, waits until the take-hit lock from HitDam has expired so the enemy is
    /// not hidden mid-reaction. It then makes the body kinematic and turns off the collider,
    /// damage, mesh and health bar. The final two-second pause before clearing IsAttaking is the
    /// hidden gap before Update teleports it again.
    /// </summary>
    private IEnumerator HideAfterAttack()
    {
        ResetFacing();
        Anim.loop = false;
        yield return new WaitForSeconds(0.5f);
        yield return new WaitUntil(() => State.IsTakeHit == false);
        Rigid.bodyType = RigidbodyType2D.Kinematic;
        _collider2D.enabled = false;
        _canHitDam = false;
        _render.enabled = false;
        HpBar.gameObject.SetActive(false);
        yield return new WaitForSeconds(2f);
        State.IsAttaking = false;
    }

    private IEnumerator ShowBeforeAttack()
    {
        yield return new WaitUntil(() => compleCaculatorPos == true);
        // Mirrors the skeleton when the enemy stands left of the player and keeps the default
        // scale otherwise.
        if (transform.position.x < player.transform.position.x)
        {
            SetFacingLeft();
        }
        else
        {
            SetFacingRight();
        }

        // Movement is stopped, then the enemy idles for one second as a visible warning before the
        // one-shot attack animation and the dash begin.
        Move.CanMove = false;
        Anim.AnimationName = _idle;
        yield return new WaitForSeconds(1f);
        Anim.loop = false;
        Anim.AnimationName = _attack;
        _canHitDam = true;
        NewAttack();
    }

    /// <summary>
    /// Picks the dash type and where to teleport. At or above half HP it chooses A or B with equal
    /// odds; below half it chooses A or C. It then picks left or right of the target, finds the
    /// ground below a point one unit to that side, and offsets outward by distanceSatna times 2.5
    /// for A, 1.2 for B or 4 for C. Example: target at x = 0 and distanceSatna = 2 puts a left A
    /// spawn at x = -1 - 5 = -6. If LimitLeftPos is -5, that becomes -4.
    /// </summary>
    private void CaculatorPosTele()
    {
        if (CurrentHp >= MaxHP / 2f)
        {
            if (Random.Range(0, 100) < 50)
            {
                attackA = true;
                attackB = false;
                attackC = false;
                if (Random.Range(0, 100) < 50)
                {
                    Vector2 exactPositionLeft = GetGroundPosition(TargetTrans.position + Vector3.left * 1.0f);
                    Vector2 spawnPositionLeft = new Vector2(exactPositionLeft.x - distanceSatna * 2.5f, exactPositionLeft.y);
                    // Clamps the spawn point inside the player's movement limits, keeping one unit
                    // clear of the edge.
                    if (spawnPositionLeft.x <= PlayerController.LimitLeftPos)
                    {
                        spawnPositionLeft.x = PlayerController.LimitLeftPos + 1.0f;
                    }

                    // The enemy is placed one unit above the ground point.
                    transform.position = spawnPositionLeft + Vector2.up;
                    compleCaculatorPos = true;
                }
                else
                {
                    Vector2 exactPositionRight = GetGroundPosition(TargetTrans.position + Vector3.right * 1.0f);
                    Vector2 spawnPositionRight = new Vector2(exactPositionRight.x + distanceSatna * 2.5f, exactPositionRight.y);
                    if (spawnPositionRight.x >= PlayerController.LimitRightPos)
                    {
                        spawnPositionRight.x = PlayerController.LimitRightPos - 1.0f;
                    }

                    transform.position = spawnPositionRight + Vector2.up;
                    compleCaculatorPos = true;
                }
            }
            else
            {
                attackA = false;
                attackB = true;
                attackC = false;
                if (Random.Range(0, 100) < 50)
                {
                    Vector2 exactPositionLeft = GetGroundPosition(TargetTrans.position + Vector3.left * 1.0f);
                    Vector2 spawnPositionLeft = new Vector2(exactPositionLeft.x - distanceSatna * 1.2f, exactPositionLeft.y);
                    if (spawnPositionLeft.x <= PlayerController.LimitLeftPos)
                    {
                        spawnPositionLeft.x = PlayerController.LimitLeftPos + 1.0f;
                    }

                    transform.position = spawnPositionLeft + Vector2.up;
                    compleCaculatorPos = true;
                }
                else
                {
                    Vector2 exactPositionRight = GetGroundPosition(TargetTrans.position + Vector3.right * 1.0f);
                    Vector2 spawnPositionRight = new Vector2(exactPositionRight.x + distanceSatna * 1.2f, exactPositionRight.y);
                    if (spawnPositionRight.x >= PlayerController.LimitRightPos)
                    {
                        spawnPositionRight.x = PlayerController.LimitRightPos - 1.0f;
                    }

                    transform.position = spawnPositionRight + Vector2.up;
                    compleCaculatorPos = true;
                }
            }
        }
        else
        {
            if (Random.Range(0, 100) < 50)
            {
                attackA = true;
                attackB = false;
                attackC = false;
                if (Random.Range(0, 100) < 50)
                {
                    Vector2 exactPositionLeft = GetGroundPosition(TargetTrans.position + Vector3.left * 1.0f);
                    Vector2 spawnPositionLeft = new Vector2(exactPositionLeft.x - distanceSatna * 2.5f, exactPositionLeft.y);
                    if (spawnPositionLeft.x <= PlayerController.LimitLeftPos)
                    {
                        spawnPositionLeft.x = PlayerController.LimitLeftPos + 1.0f;
                    }

                    transform.position = spawnPositionLeft + Vector2.up;
                    compleCaculatorPos = true;
                }
                else
                {
                    Vector2 exactPositionRight = GetGroundPosition(TargetTrans.position + Vector3.right * 1.0f);
                    Vector2 spawnPositionRight = new Vector2(exactPositionRight.x + distanceSatna * 2.5f, exactPositionRight.y);
                    if (spawnPositionRight.x >= PlayerController.LimitRightPos)
                    {
                        spawnPositionRight.x = PlayerController.LimitRightPos - 1.0f;
                    }

                    transform.position = spawnPositionRight + Vector2.up;
                    compleCaculatorPos = true;
                }
            }
            else
            {
                // C only appears below half HP and uses the farthest offset, four times
                // distanceSatna.
                attackA = false;
                attackB = false;
                attackC = true;
                {
                    if (Random.Range(0, 100) < 50)
                    {
                        Vector2 exactPositionLeft = GetGroundPosition(TargetTrans.position + Vector3.left * 1.0f);
                        Vector2 spawnPositionLeft = new Vector2(exactPositionLeft.x - distanceSatna * 4f, exactPositionLeft.y);
                        if (spawnPositionLeft.x <= PlayerController.LimitLeftPos)
                        {
                            spawnPositionLeft.x = PlayerController.LimitLeftPos + 1.0f;
                        }

                        transform.position = spawnPositionLeft + Vector2.up;
                        compleCaculatorPos = true;
                    }
                    else
                    {
                        Vector2 exactPositionRight = GetGroundPosition(TargetTrans.position + Vector3.right * 1.0f);
                        Vector2 spawnPositionRight = new Vector2(exactPositionRight.x + distanceSatna * 4f, exactPositionRight.y);
                        if (spawnPositionRight.x >= PlayerController.LimitRightPos)
                        {
                            spawnPositionRight.x = PlayerController.LimitRightPos - 1.0f;
                        }

                        transform.position = spawnPositionRight + Vector2.up;
                        compleCaculatorPos = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Dashes toward the side where the player was when this coroutine began; the direction is not
    /// updated after the wind-up. After 0.593 s it moves for the rest of _attackDuration, lowering
    /// speed by LimitSpeed per second and stopping at zero. With AttackMoveSpeed 3 and LimitSpeed
    /// 10, the dash stalls after 0.3 s, having covered roughly 0.45 units.
    /// </summary>
    private IEnumerator AttackfromA()
    {
        Vector3 direct;
        if (GameController.PlayerTrans.position.x < Trans.position.x)
        {
            direct = Vector3.left;
        }
        else
        {
            direct = Vector3.right;
        }

        float speed = AttackMoveSpeed;
        yield return new WaitForSeconds(0.593f);
        float endTime = Time.time + _attackDuration - 0.593f;
        while (Time.time < endTime)
        {
            // The slowdown is applied before moving, so even the first frame moves slower than
            // AttackMoveSpeed.
            speed -= Time.deltaTime * LimitSpeed;

            if (speed < 0)
            {
                speed = 0f;
            }

            Trans.Translate(direct * speed * Time.deltaTime);
            yield return null;
        }

        StartCoroutine(HideAfterAttack());
    }

    public float LimitSpeed = 10.0f;

    /// <summary>
    /// Same dash as A but with a fixed slowdown of 300 per second. A starting speed of 3 reaches
    /// zero in 0.01 s, about one frame, so B barely moves from its close 1.2 offset.
    /// </summary>
    private IEnumerator AttackfromB()
    {
        float LimitSppedB = 300.0f;
        Vector3 direct;
        if (GameController.PlayerTrans.position.x < Trans.position.x)
        {
            direct = Vector3.left;
        }
        else
        {
            direct = Vector3.right;
        }

        float speed = AttackMoveSpeed;
        yield return new WaitForSeconds(0.593f);
        float endTime = Time.time + _attackDuration - 0.593f;
        while (Time.time < endTime)
        {
            speed -= Time.deltaTime * LimitSppedB;

            if (speed < 0)
            {
                speed = 0f;
            }

            Trans.Translate(direct * speed * Time.deltaTime);
            yield return null;
        }

        StartCoroutine(HideAfterAttack());
    }

    /// <summary>
    /// Same dash as A with a slowdown of 75 per second. A starting speed of 3 lasts 0.04 s and
    /// covers about 0.06 units from its far spawn point.
    /// </summary>
    private IEnumerator AttackfromC()
    {
        float limitspeedC = 75.0f;
        Vector3 direct;
        if (GameController.PlayerTrans.position.x < Trans.position.x)
        {
            direct = Vector3.left;
        }
        else
        {
            direct = Vector3.right;
        }

        float speed = AttackMoveSpeed;
        yield return new WaitForSeconds(0.593f);
        float endTime = Time.time + _attackDuration - 0.593f;
        while (Time.time < endTime)
        {
            speed -= Time.deltaTime * limitspeedC;

            if (speed < 0)
            {
                speed = 0f;
            }

            Trans.Translate(direct * speed * Time.deltaTime);
            yield return null;
        }

        StartCoroutine(HideAfterAttack());
    }

    /// <summary>
    /// Casts 5 units straight down against PlayerController.Instance.GroundMask, not this class's
    /// own GroundMask, and returns the hit point. If nothing is hit in range, the input point comes
    /// back unchanged, so the enemy can be placed in mid-air.
    /// </summary>
    private Vector2 GetGroundPosition(Vector2 position)
    {
        var hit = Physics2D.Raycast(position, Vector2.down, 5f, (int) PlayerController.Instance.GroundMask);
        if (hit.collider != null)
        {
            position = hit.point;
        }

        return position;
    }

    /// <summary>
    /// Ignored while the enemy is hidden. Each accepted hit sets IsTakeHit, which holds
    /// HideAfterAttack until CounDownTakeHit clears it two seconds later. It also plays the hit
    /// animation once on track 0. The flash sets _Black to black, tweens it to white in 0.1 s, and
    /// the two-loop yoyo brings it back over 0.2 s in total.
    /// </summary>
    public override void HitDam(float dam, bool backDam, bool isUltimate = false)
    {
        if (_canHitDam == true)
        {
            State.IsTakeHit = true;
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(CounDownTakeHit());
            }

            base.HitDam(dam, backDam, isUltimate);
            Anim.state.SetAnimation(0, _takeHit, false);
            _render.material.SetColor("_Black", Color.black);
            _render.material.DOColor(Color.white, "_Black", 0.1f).SetLoops(2, LoopType.Yoyo);
        }
    }

    /// <summary>
    /// Starts the dash matching the flag left by CaculatorPosTele. If the object is inactive, no
    /// dash starts.
    /// </summary>
    private void NewAttack()
    {
        if (attackA && gameObject.activeInHierarchy)
        {
            StartCoroutine(AttackfromA());
        }
        else if (attackB && gameObject.activeInHierarchy)
        {
            StartCoroutine(AttackfromB());
        }
        else if (attackC && gameObject.activeInHierarchy)
        {
            StartCoroutine(AttackfromC());
        }
    }

    public override void UpdateFacing()
    {
        base.UpdateFacing();
    }

    /// <summary>
    /// Two-second lock that releases HideAfterAttack's wait on State.IsTakeHit.
    /// </summary>
    IEnumerator CounDownTakeHit()
    {
        yield return new WaitForSeconds(2f);
        State.IsTakeHit = false;
    }
}
