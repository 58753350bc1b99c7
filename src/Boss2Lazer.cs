/*
 * Draws and aims a boss laser each time UpdateLine is called with an angle. The line stops at the
 * first ground within 10 units, and the beam damages the player when it reaches them.
 * Boss2Controller calls UpdateLine once per frame during its sweep.
 */
using UnityEngine;

public class Boss2Lazer : MonoBehaviour
{
    [SerializeField] private LineRenderer _line;
    [SerializeField] private Transform _endEffect;
    [SerializeField] private LayerMask _groundMask;
    [SerializeField] private LayerMask _playerMask;
    [SerializeField] private Transform _light;
    /// <summary>
    /// Counts UpdateLine calls since the laser was enabled or since the last hit. A hit needs at
    /// least 0.3 here and resets it to 0.
    /// </summary>
    private float _time;

    private Enemy owner;

    private void OnEnable()
    {
        _time = 0;
    }

    public void SetOwner(Enemy owner)
    {
        this.owner = owner;
        owner.DamageBase1 = 150;
    }

    public void UpdateLine(float angle)
    {
        _light.eulerAngles = new Vector3(0, 0, angle);
        _time++;
        // Shifting by 90 degrees makes angle 0 point straight down, since cos(-90°) is 0 and
        // sin(-90°) is -1. Angle 10 tilts slightly right, and -70 points mostly left.
        angle -= 90;
        angle *= Mathf.Deg2Rad;
        _line.SetPosition(0, transform.position);
        var vector = new Vector3((Mathf.Cos(angle)), Mathf.Sin(angle));
        var hit = Physics2D.Raycast(transform.position, vector, 10,
            (int) _groundMask);
        if (hit.collider != null)
        {
            _endEffect.gameObject.SetActive(true);
            _endEffect.position = hit.point;
            _line.SetPosition(1,
                transform.position + vector *
                Vector2.Distance(transform.position, hit.point));
            // A second ray along the beam tests only the player mask. Players who are dashing or
            // already taking a hit are skipped.
            var hitPlayer = Physics2D.Raycast(transform.position, hit.point - (Vector2) transform.position, 10,
                (int) _playerMask);
            if (hitPlayer.collider != null && PlayerController.Instance.State.IsDashing == false &&
                PlayerController.Instance.State.IsTakeHit == false && _time >= 0.3f)
            {
                _time = 0;
                if (hit.point.x > PlayerController.Instance.transform.position.x)
                {
                    PlayerController.KnockdownToLeft = true;
                }
                else
                {
                    PlayerController.KnockdownToLeft = false;
                }

                PlayerController.Knowndown = true;
                PlayerController.Instance.TakeDam(owner, owner.Damage1);
            }
        }
        else
        {
            // With no ground in range, the beam is drawn at its full 10 units and the impact
            // effect is hidden.
            _line.SetPosition(1, transform.position + vector * 10);
            _endEffect.gameObject.SetActive(false);
        }
    }
}
