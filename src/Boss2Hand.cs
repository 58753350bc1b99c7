/*
 * Drops a hand onto the ground below the player, with a warning marker at the landing spot, then
 * explodes there and returns to the bullet pool. StartMove begins the fall. Both the landing blast
 * and direct contact during the fall deal Boss2Controller.HandDam, credited to the owner.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.Serialization;

public class Boss2Hand : MonoBehaviour
{
    [SerializeField] private LayerMask _layerCheck;
    [SerializeField] private GameObject _explosiveEffect;
    [SerializeField] private Transform _warningTrans;
    [SerializeField] private SpriteRenderer _render;
    private Enemy owner;

    /// <summary>
    /// Despawning disables the pooled object, so pending tweens and invokes are cleared and the
    /// detached warning is hidden before reuse.
    /// </summary>
    private void OnDisable()
    {
        transform.DOKill();
        CancelInvoke();
        _warningTrans.gameObject.SetActive(false);
    }

    public void SetOwner(Enemy owner)
    {
        this.owner = owner;
    }

    public void StartMove()
    {
        _render.color = Color.white;
        // Casts 20 units straight down from height 10 at the player's x, so it finds ground
        // between y 10 and y -10.
        var hit = Physics2D.Raycast(new Vector2(PlayerController.Instance.transform.position.x, 10), Vector2.down, 20,
            (int) PlayerController.Instance.GroundMask);
        if (hit.collider != null)
        {
            transform.position = hit.point + Vector2.up * 15;
            // After a 1 second delay the hand falls 15 units at 15 units per second, landing about
            // 2 seconds after StartMove.
            transform.DOMove(hit.point, 15).SetSpeedBased().OnComplete(() =>
            {
                DestroyAffterSomeSecond();
                _warningTrans.gameObject.SetActive(false);
            }).SetDelay(1).SetEase(Ease.Linear);
            _warningTrans.gameObject.SetActive(true);
            // Unparenting keeps the marker at the landing point while the hand moves.
            _warningTrans.SetParent(null);
            _warningTrans.position = hit.point;
        }
    }

    private void DestroyAffterSomeSecond()
    {
        // A circle cast with zero direction works as an overlap test of radius 1.5, centred 1 unit
        // above the landing point.
        var cols = Physics2D.CircleCast(transform.position + Vector3.up, 1.5f, Vector2.zero, 1f, _layerCheck);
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
            PlayerController.Instance.TakeDam(owner, Boss2Controller.HandDam);
        }

        // Fades out over 0.2 seconds and despawns only when the fade completes.
        _render.DOColor(new Color(0, 0, 0, 0), 0.2f).OnComplete(() =>
        {
            EnemyManager.Instance.BulletSpawner.Despawn(transform);
        });
        EffectManager.Instance.Spawner.Spawn(_explosiveEffect).position = transform.position;
        SingletonBind<CameraController>.Instance.ShakeCameraSmall();
        SoundController.PlaySoundEffect(SoundController.Instance.Boss2HandExplosive);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "P")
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
            PlayerController.Instance.TakeDam(owner, Boss2Controller.HandDam);
        }
    }
}
