/*
 * A bullet that plays an Animator-driven explosion before despawning. StartBumpBump sets
 * StartDestroy, waits delayTime, then calls Collect, which fires EndDestroy and marks
 * IsDestroying. The despawn itself happens only when EndDestroyEvent calls the base Collect.
 * Lifetime expiry and hits reach the same Collect override, so they also start the explosion
 * instead of despawning at once.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class EnemyBoom : EnemyBullet
{
    [SerializeField] private float delayTime = 1f;

    private static readonly int StartDestroyHash = Animator.StringToHash("StartDestroy");
    private static readonly int EndDestroyHash = Animator.StringToHash("EndDestroy");

    private WaitForSeconds waitDelay;
    private Animator ani;

    public bool IsDestroying { get; private set; }

    protected virtual void Awake()
    {
        ani = GetComponent<Animator>();
        // Built once here, so changing delayTime later does not change the wait.
        waitDelay = new WaitForSeconds(this.delayTime);
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        this.ani.SetBool(StartDestroyHash, false);
        this.IsDestroying = false;
    }

    public void StartBumpBump()
    {
        if (IsDestroying) return;
        StartCoroutine(StartDestroyDelay());
    }

    private IEnumerator StartDestroyDelay()
    {
        this.ani.SetBool(StartDestroyHash, true);
        yield return this.waitDelay;
        this.Collect();
    }

    public void EndDestroyEvent()
    {
        base.Collect();
    }

    public override void Collect()
    {
        if (IsDestroying)
            return;
        
        this.IsDestroying = true;
        this.ani.SetTrigger(EndDestroyHash);
    }
}
