/*
 * Base enemy projectile: it moves by Velocity each frame and damages the player (tag "P") or the
 * defended tower (tag "T") on contact. It returns to the bullet pool through Collect, and the
 * Collected flag makes that run once per activation. OnEnable clears that flag and the once-only
 * hit list for pooled reuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyBullet : MonoBehaviour
{
    public float lifeTime = 5f;
    public float damage;
    public float Speed;

    public Vector3 Velocity;
    public bool disableOnTrigger = true;
    public bool takeHit = true;
    [SerializeField] protected bool onceTrigger;

    public readonly List<Collider2D> triggers = new List<Collider2D>();

    public bool ignoreArmor;
    protected float disableTime;
    /// <summary>
    /// Set by SetOwner and handed to the player's damage calls as the source; null until SetOwner
    /// is called.
    /// </summary>
    protected Enemy owner;

    public bool AutoDisable => lifeTime >= 0;
    public bool Collected { get; protected set; }

    public void SetOwner(Enemy owner)
    {
        this.owner = owner;
    }

    protected virtual void OnEnable()
    {
        if (this.AutoDisable)
        {
            disableTime = Time.time + lifeTime;
        }

        if (onceTrigger)
        {
            triggers.Clear();
        }

        Collected = false;
        // The int overload of Random.Range excludes the upper bound, so Speed is 3 or 4. Base
        // movement uses Velocity only, and Speed is read by subclasses such as EnemyRocket.
        Speed = Random.Range(3, 5);
    }

    protected virtual void Update()
    {
        transform.position += Velocity * Time.deltaTime;

        if (AutoDisable && Time.time > disableTime)
        {
            Collect();
        }
    }

    protected virtual void OnTriggerEnter2D(Collider2D collider2D)
    {
        if (onceTrigger && triggers.Contains(collider2D))
        {
            return;
        }

        string tag = collider2D.tag;
        if (tag.Equals("P"))
        {
            // A dashing player passes through: the bullet neither hits nor records the collider.
            if (PlayerController.Instance.State.IsDashing)
                return;

            if (this.ignoreArmor)
            {
                PlayerController.Instance.TakeDam(owner, this.GetDamage(), this.takeHit, true);
            }
            else
            {
                PlayerController.Instance.TakeDamFromEnemy(owner, this.GetDamage(), this.takeHit);
            }

            if (disableOnTrigger)
            {
                this.Collect();
            }
        }
        else if (tag.Equals("T"))
        {
            DefenseModeController.Instance.CurTower.TakeDam(this.GetDamage());
            if (disableOnTrigger)
            {
                this.Collect();
            }
        }

        if (onceTrigger)
        {
            triggers.Add(collider2D);
        }

        // LayerToName turns the layer number into its name.
        string layerName = LayerMask.LayerToName(collider2D.gameObject.layer);
        // A collider on this layer hides the bullet directly with SetActive(false), not through
        // Collect.
        if (layerName.Equals("Limit"))
        {
            gameObject.SetActive(false);
        }
    }

    public virtual float GetDamage()
    {
        return this.damage;
    }

    public virtual void Collect()
    {
        if (Collected)
        {
            return;
        }

        Collected = true;
        // Despawning is skipped for an object that is already inactive, though it is still marked
        // collected.
        if (gameObject.activeInHierarchy)
        {
            EnemyManager.Instance.BulletSpawner.Despawn(transform);
        }
    }
}
