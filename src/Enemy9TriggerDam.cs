/*
 * Applies contact damage from an Enemy9 boom or death effect, then removes it on a timer. When
 * enabled, it starts a countdown that freezes the body and plays particles 0.3 s before lifeTime
 * ends, then destroys the object. A player contact knocks the player down away from the object
 * unless they are dashing; a tower contact damages the current tower.
 */
using System.Collections;
using UnityEngine;

public class Enemy9TriggerDam : MonoBehaviour
{
  public float damage;
  private float _initTime;
  [SerializeField] private GameObject effect;
  private int layerGround;
  private Enemy owner;

  public float lifeTime = 2.1f;
  private void OnEnable()
  {
    layerGround = LayerMask.NameToLayer("Ground");
    _initTime = Time.time;
    StartCoroutine(DestroyBom());
  }

  public void SetOwner(Enemy owner)
  {
    this.owner = owner;
  }
  private void OnTriggerEnter2D(Collider2D collider2D)
  {
    if (collider2D.tag.Equals("P"))
    {
      if (PlayerController.Instance.State.IsDashing) return;
      if (transform.position.x > PlayerController.Instance.transform.position.x)
        PlayerController.KnockdownToLeft = true;
      else
        PlayerController.KnockdownToLeft = false;
      PlayerController.Knowndown = true;
      PlayerController.Instance.TakeDamFromEnemy(null, damage, true);
    }
    else if (collider2D.tag.Equals("T"))
    {
      DefenseModeController.Instance.CurTower.TakeDam(damage);
    }
  }

  IEnumerator DestroyBom()
  {
    // With the default 2.1, the freeze happens at 1.8 s and destruction at 2.1 s after enabling.
    yield return new WaitForSeconds(lifeTime - 0.3f);
    gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
    effect.gameObject.GetComponent<ParticleSystem>().Play();
    yield return new WaitForSeconds(0.3f);
    if (gameObject.activeInHierarchy)
    {
      Destroy(gameObject);
    }
  }
}
