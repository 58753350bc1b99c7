/*
 * A hit area that reports each collider it touches to its Enemy as TriggerEnter(TriggerIndex,
 * transform), then hides itself after lifeTime seconds or on first contact. With onceTrigger, a
 * collider is reported only once per activation. With damageOverTime, staying contacts are
 * reported on every physics step.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyAttackTrigger : MonoBehaviour
{
    public Enemy Controller;
    public int TriggerIndex;
    public float lifeTime = 0.1f;
    public bool disableOnTrigger = false;
    [SerializeField] private bool onceTrigger;

    public bool damageOverTime;

    private float disableTime;
    private List<Collider2D> triggers;

    public bool AutoDisable
    {
        // A negative lifeTime turns the timer off, while 0 hides the object on the first Update
        // after enabling.
        get { return lifeTime >= 0; }
    }

    protected virtual void Awake()
    {
        if (onceTrigger)
        {
            // The list exists only when onceTrigger is set at Awake, and every use below sits
            // behind the same check.
            triggers = new List<Collider2D>();
        }
    }

    private void OnEnable()
    {
        if (this.AutoDisable)
        {
            this.disableTime = Time.time + this.lifeTime;
        }
        
        if (onceTrigger)
        {
            triggers.Clear();
        }
    }

    private void Update()
    {
        if (this.AutoDisable && Time.time > this.disableTime)
        {
            this.Collect();
        }
    }

    public void OnTriggerStay2D(Collider2D collider2D)
    {
        if (damageOverTime)
        {
            OnTriggerEnter2D(collider2D);
        }
    }

    public void OnTriggerEnter2D(Collider2D collider2D)
    {
        if (onceTrigger && triggers.Contains(collider2D))
        {
            return;
        }
        
        Controller.TriggerEnter(TriggerIndex, collider2D.transform);
        if (disableOnTrigger)
        {
            this.Collect();
        }

        if (onceTrigger)
        {
            triggers.Add(collider2D);
        }
    }

    protected virtual void Collect()
    {
        this.gameObject.SetActive(false);
    }
}
