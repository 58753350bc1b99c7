/*
 * A homing missile that steers toward the player's heart for a limited time, then flies straight
 * on. It explodes on contact or after 6 seconds. Boss2Controller spawns it from the bullet pool,
 * sets its owner and calls Move. OnEnable starts the follow and lifetime timers and OnDisable
 * cancels them, so each pooled reuse restarts both. CheckCollision handles damage, effects and
 * despawn for every way the flight ends.
 */
using UnityEngine;

public class Boss2Missle : MonoBehaviour
{
    public float MaxVelocity = 1f;
    public float Mass = 1f;
    public float MaxSpeed = 1f;
    public float MaxForce = 1f;

    public Vector3 Velocity;
    public Vector3 DesiredVelocity;
    public Vector3 Steering;

    [SerializeField] private GameObject _explosiveeffect;
    [SerializeField] private LayerMask _layerCheck;
    public float TimeFollow = 3f;
    /// <summary>
    /// While true, Update recomputes the velocity each frame. Once false, the last velocity is kept
    /// and the missile flies in a straight line.
    /// </summary>
    public bool _isFollow;
    private Vector3 _angle;
    private Vector3 _oldPos;
    private Enemy owner;

    public void SetOwner(Enemy owner)
    {
        this.owner = owner;
    }

    private void OnEnable()
    {
        _isFollow = true;
        // Both timers start on enable. Homing ends after TimeFollow seconds, and the missile
        // explodes at 6 seconds unless it hit something first.
        Invoke(nameof(CancelFollow), TimeFollow);
        Invoke(nameof(AutoRemove), 6);
    }

    private void OnDisable()
    {
        CancelInvoke(nameof(CancelFollow));
        CancelInvoke(nameof(AutoRemove));
    }

    private void AutoRemove()
    {
        CheckCollision();
    }

    private void CancelFollow()
    {
        _isFollow = false;
    }

    // Update is called once per frame
    public void Update()
    {
        if (_isFollow)
        {
            // Seek steering: the desired velocity points at the heart with length MaxVelocity. Its
            // difference from the current velocity is passed through GameHelper.Truncate with
            // MaxForce and divided by Mass, so a larger Mass turns more slowly.
            DesiredVelocity = (PlayerController.Instance.HeartTrans.position - transform.position).normalized *
                              MaxVelocity;
            Steering = DesiredVelocity - Velocity;
            Steering = GameHelper.Truncate(Steering, MaxForce);
            Steering /= Mass;
            Velocity = GameHelper.Truncate(Velocity + Steering, MaxSpeed);
        }

        transform.position += Velocity * Time.deltaTime;
        // The heading follows actual travel but only updates after a move of more than 0.1 units
        // from the last recorded point.
        if (Vector2.Distance(transform.position, _oldPos) > 0.1f)
        {
            _angle.z = GameHelper.GetAngle(_oldPos - transform.position) + 90;
            transform.eulerAngles = _angle;
            _oldPos = transform.position;
        }

        // Homing stops within 0.8 units of the heart, so a near miss keeps flying straight past
        // it.
        if ((transform.position - PlayerController.Instance.HeartTrans.position).magnitude <= (0.8f))
        {
            _isFollow = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        // Touching the player while they dash is ignored. Any other collider makes the missile
        // explode.
        if (coll.tag == "P")
        {
            if (PlayerController.Instance.State.IsDashing == false)
            {
                CheckCollision();
            }
        }
        else
        {
            CheckCollision();
        }
    }

    public void Move(Vector2 position)
    {
        transform.position = position;
        _angle.z = GameHelper.GetAngle(transform.position - PlayerController.Instance.HeartTrans.position) + 90;
        transform.eulerAngles = _angle;
        _oldPos = position;
        // Starting from rest means the first frames are pure steering toward the heart.
        Velocity = Vector3.zero;
    }

    private void CheckCollision()
    {
        // An overlap test of radius 0.5, centred 1 unit above the missile. Damage applies only if
        // something on _layerCheck is inside, but the explosion and despawn happen either way.
        var cols = Physics2D.CircleCast(transform.position + Vector3.up, 0.5f, Vector2.zero, 1f, _layerCheck);
        if (cols.collider != null)
        {
            if (transform.position.x > PlayerController.Instance.transform.position.x)
            {
                PlayerController.KnockdownToLeft = true;
            }
            else
            {
                PlayerController.KnockdownToLeft = false;
            }
            PlayerController.Knowndown = true;
            PlayerController.Instance.TakeDam(owner, Boss2Controller.MissileDam);
        }

        EffectManager.Instance.Spawner.Spawn(_explosiveeffect).position = transform.position;
        EnemyManager.Instance.BulletSpawner.Despawn(transform);
        SingletonBind<CameraController>.Instance.ShakeCameraSmall();
        SoundController.PlaySoundEffect(SoundController.Instance.Boss2MissleExplosive);
    }
}
