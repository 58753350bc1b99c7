/*
 * Drives one falling projectile taken from PlayerBulletManager's spawner. Init must run on every
 * spawn to reset its clock, position and speed factor. Each frame Update speeds it up as it falls
 * and casts a short ray downward for ground. On the first ground hit it spawns an end effect at
 * the contact point and despawns 0.3 s later. It despawns after 3 s in any case. Trigger contacts
 * deal damage according to the tag.
 */
using UnityEngine;

public class Player1Ulti : MonoBehaviour
{
    [SerializeField] private float _speed = 1f;
    [SerializeField] private GameObject _endEffect;
    [SerializeField] private LayerMask _groundMask;
    
    private float _startTime;
    private float _startHit;
    /// <summary>
    /// Speed factor that grows by the elapsed seconds each frame. Init sets it back to 1 so every
    /// spawn starts at base speed.
    /// </summary>
    private float _i = 1;
    private bool _isHitGround;
    private RaycastHit2D _hit;

    public void Init(Vector3 position)
    {
        _isHitGround = false;
        _startTime = Time.time;
        transform.position = position;
        _i = 1;
    }

    private void Update()
    {
        _i += Time.deltaTime;
        // One second after Init, _i is about 2, so with _speed 1 the projectile falls at about 2
        // units per second.
        var pos = Vector3.down * Time.deltaTime * _speed * _i;
        
        // The lifetime check runs before the move, so a despawned object is not moved that frame.
        if (Time.time - _startTime > 3)
        {
            PlayerBulletManager.Instance.Spawner.Despawn(transform);
            return;
        }

        transform.Translate(pos);

        if (!_isHitGround)
        {
            Debug.DrawRay(transform.position, Vector3.down * 5, Color.red);
            // The ray only reaches 2 units, while the debug ray draws 5. Ground is detected up to
            // 2 units before the projectile touches it.
            _hit = Physics2D.Raycast(transform.position, Vector2.down, 2, _groundMask);
            if (_hit.collider != null)
            {
                EffectManager.Instance.Spawner.Spawn(_endEffect).position = _hit.point;
                _isHitGround = true;
                _startHit = Time.time;
                // The sound plays on about 35% of ground hits, because values 0 to 34 out of 0 to
                // 99 pass.
                if (Random.Range(0, 100) < 35)
                {
                    SoundController.PlaySoundEffect(SoundController.Instance.UltimateCharacter1_1);
                }
            }
        }
        else if(Time.time - _startHit > 0.3f)
        {
            // After ground is found, the projectile keeps falling for 0.3 s before it despawns.
            PlayerBulletManager.Instance.Spawner.Despawn(transform);
        }
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        // The sound plays on every trigger entry, whatever the tag is.
        SoundController.PlaySoundEffect(SoundController.Instance.UltimateCharacter1_1);
        if(coll.tag.Equals("E")) {
            var e = coll.GetComponent<Enemy>();
            e.HitDam(120, backDam: false, true);
            e.EnemyKnockdown(4.5f);
        } else if(coll.tag.Equals("O")) {
            coll.GetComponent<BaseObj>().OnHit();
        } else if(coll.tag.Equals("B")) {
            coll.GetComponent<BossTrigger>().Boss.HitDam(PlayerController.Instance.PlayerDam, false, true);
        }
    }
}
