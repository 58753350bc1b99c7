/*
 * A destructible crystal taken from the player bullet pool: each enable restores hit points,
 * lifetime and scale, Update counts the lifetime down and shrinks it back into the pool, and OnHit
 * either plays a squash pulse or, at zero hit points, calls Break. Break returns it to the pool
 * and damages and marks each "E"-tagged enemy within _radius.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class Player7Crystal : BaseObj
{
    [SerializeField] float _liveTime = 5f;
    [SerializeField] GameObject _destroyEffect;
    [SerializeField] float _dam = 100;
    [SerializeField] float _radius = 2;
    [SerializeField] LayerMask _layerCheck;
    [SerializeField] int     _hp = 3;
    private int              _curHp;
    private Vector3          _defaultScale;
    [SerializeField] float _curLiveTime;

    private void Awake()
    {
        // Captured once so every reuse and pulse returns to the authored scale.
        _defaultScale = transform.localScale;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        SoundController.PlaySoundEffect(SoundController.Instance.UltimateCharacter7_1);
        _curHp = _hp;
        _curLiveTime = _liveTime;
        transform.localScale = _defaultScale;
    }

    void Update()
    {
        if (IsLive)
        {
            _curLiveTime -= Time.deltaTime;
            if (_curLiveTime < 0)
            {
                // Clearing IsLive first makes this run once and makes Break ignore hits during the
                // 0.1 second shrink.
                IsLive = false;
                transform.DOScale(Vector2.zero, 0.1f).OnComplete(()=>    PlayerBulletManager.Instance.Spawner.Despawn(transform));
            }
        }
    }
    
    public override void OnHit()
    {
        _curHp--;
        if (_curHp <= 0)
        {
            Break();
        }
        else if (IsLive)
        {
            // Killing tweens and resetting scale stops rapid hits from compounding; each pulse
            // dips to 80% and back, e.g. 1 to 0.8.
            transform.DOKill();
            transform.localScale = _defaultScale;
            transform.DOScale(_defaultScale * 0.8f, 0.1f).SetLoops(2, LoopType.Yoyo);
        }
    }

    public void Break()
    {
        if (!IsLive)
        {
            return;
        }
        
        PlayerBulletManager.Instance.Spawner.Despawn(transform);
        // The circle is swept 10 units downward, so enemies below the crystal inside that path are
        // hit too.
        RaycastHit2D[] colliders = Physics2D.CircleCastAll(transform.position,_radius,Vector2.down,10,_layerCheck);
        foreach (var col in colliders)
        {
            if (col.collider.tag.Equals("E"))
            {
                Enemy e = col.collider.GetComponent<Enemy>();
                e.HitDam(_dam);
                e.SetMarked();
            }
        }
        EffectManager.Instance.Spawner.Spawn(_destroyEffect).position = transform.position;
    }

    private void OnDisable()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.BoxBreak);
    }
}
