/*
 * A pooled pickup that a physics impulse throws out, that becomes collectable after a delay, and
 * that glides to the player's collect region once touched. OnEnable resets colour, physics and
 * flags and restarts the age clock that Update reads. Uncollected after ten seconds, it fades and
 * returns to the "IT" pool; collecting adds Value to the soul count.
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class Coin : MonoBehaviour
{
    public int Value;

    private Rigidbody2D _rigid;
    private bool _isGravity;
    protected bool _canCollect;
    private Transform _trans;
    private Transform _targetTransform;

    private SpriteRenderer _img;

    private float startTime;

    private void Awake()
    {
        _rigid = GetComponent<Rigidbody2D>();
        _trans = transform;
        _img = GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        _targetTransform = PlayerController.Instance.CollectRegion;
    }

    private void OnEnable()
    {
        _img.color = Color.white;
        _rigid.velocity = Vector2.zero;
        _rigid.bodyType = RigidbodyType2D.Dynamic;
        _isGravity = true;
        _canCollect = false;
        startTime = Time.time;
        destroyed = false;
    }

    bool destroyed = false;
    private void OnDisable()
    {
        _img.DOKill();
        CancelInvoke();
    }

    void AutoDestroy()
    {
        destroyed = true;
        _img.DOFade(0, 0.3f).OnComplete(() =>
        {
            PoolManager.Pools["IT"].Despawn(transform);
            transform.SetParent(ItemManager.Instance.transform);
        }).SetAutoKill(true);
    }

    private void Update()
    {
        if (destroyed) return;
        // It can't be collected or attracted until 1.5 s after it was enabled.
        if (Time.time - startTime > 1.5f)
        {
            _canCollect = true;
        }
        // After 10 s it fades and despawns; AutoDestroy sets destroyed, so this fires only once.
        if (Time.time - startTime > 10f)
        {
            AutoDestroy();
        }
        if (_isGravity) return;
        // Each frame closes a share of the gap, e.g. at 60 fps 15/60 = 0.25 of the remaining
        // distance.
        _trans.position = Vector2.Lerp(_trans.position, _targetTransform.position, Time.deltaTime * 15);
    }

    public void Init(Vector3 position, int kind = 1)
    {
        // Kind 1 throws with 400–500 upward force, any other kind with 100–500; sideways force is
        // −80 to 80.
        var force_z = kind == 1 ? Random.Range(400f, 500f) : Random.Range(100f, 500f);
        _trans.position = position;
        _rigid.AddForce(new Vector2(Random.Range(-80f, 80f), force_z));
    }
    public void Init1(Vector3 position, int kind = 1)
    {
        _trans.position = position;
        _rigid.AddForce(new Vector2(Random.Range(50f, 130f), Random.Range(100f, 300f)));
    }

    public void TriggerWithPlayerRegion()
    {
        if (_canCollect)
        {
            // Kinematic turns gravity off, so only the lerp in Update moves it toward the region.
            _isGravity = false;
            _rigid.velocity = Vector2.zero;
            _rigid.bodyType = RigidbodyType2D.Kinematic;
        }
    }

    public virtual void CollectCoin()
    {
        if (!_canCollect) return;
        PoolManager.Pools["IT"].Despawn(transform);

        GameController.Instance.NumSoul += Value;
        SoundController.PlaySoundEffect(SoundController.Instance.HitCoin);

        transform.SetParent(ItemManager.Instance.transform);
    }
}
