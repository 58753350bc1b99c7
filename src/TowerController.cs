using System.Collections;
using UnityEngine;

/// <summary>
/// The tower of defense mode. Its health, damage and fire rate come from the shop's levels at the
/// owned tower's upgrade levels. It shoots the nearest enemy in range; when its health runs out the
/// run is over.
/// </summary>
public class TowerController : MonoBehaviour
{
    [SerializeField] private float _range = 8f;
    [SerializeField] private EnemyHpBar _hpBar;

    private float _maxHp;
    private float _hp;
    private float _dam;
    private float _fireRate;
    private bool _isLive;

    public void Init(int towerId)
    {
        var levels = SingletonFree<GameResources>.Instance.ShopData.Towers[towerId].Levels;
        var info = SingletonBind<GameData>.Instance.GetTower(towerId);
        _maxHp = _hp = levels[info.HpLevel].Hp;
        _dam = levels[info.DamLevel].Dam;
        _fireRate = levels[info.FirerateLevel].FireRate;
        _isLive = true;
        _hpBar.UpdateProgress(1);
        StopAllCoroutines();
        StartCoroutine(Fire());
    }

    public void TakeDam(float dam)
    {
        if (!_isLive)
        {
            return;
        }

        _hp -= dam;
        _hpBar.UpdateProgress(Mathf.Clamp01(_hp / _maxHp));
        if (_hp <= 0)
        {
            _isLive = false;
            StopAllCoroutines();
            // The run ends as at the player's death, once: later hits find the player already down.
            PlayerController.Instance.SetPlayerDie();
        }
    }

    /// <summary>
    /// FireRate is the time between shots, shorter at each upgrade level.
    /// </summary>
    IEnumerator Fire()
    {
        var wait = new WaitForSeconds(_fireRate);
        while (_isLive)
        {
            yield return wait;
            Enemy target = null;
            float nearest = _range;
            foreach (var enemy in DefenseModeController.Instance.EnemiesInWave)
            {
                if (!enemy.IsLive)
                {
                    continue;
                }
                float distance = Mathf.Abs(enemy.transform.position.x - transform.position.x);
                if (distance <= nearest)
                {
                    nearest = distance;
                    target = enemy;
                }
            }

            if (target != null)
            {
                target.HitDamFromTower(_dam);
            }
        }
    }
}
