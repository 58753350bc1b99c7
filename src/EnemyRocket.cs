/*
 * A homing bullet: Follow sets the target and starting direction, and Update replaces the base
 * Velocity movement with steering toward the target at Speed. It despawns when its lifetime ends
 * or its collider touches groundLayer, and then spawns effectPrefab if one is set.
 */
using UnityEngine;

public class EnemyRocket : EnemyBullet
{
    [SerializeField] private GameObject effectPrefab;
    [SerializeField] private LayerMask groundLayer;
    [SerializeField] private float rotateSpeed = 10;

    private Collider2D myCollider;

    private Vector3 angle;
    private bool isFollow;
    private Vector3 moveDirect;
    private Transform target;

    protected virtual void Awake()
    {
        myCollider = GetComponent<Collider2D>();
    }

    public void Follow(Transform target, Vector3 startDirection)
    {
        this.target = target;
        moveDirect = startDirection;
        angle.z = GameHelper.GetAngle(transform, transform.position + moveDirect);
        transform.eulerAngles = angle;
    }

    protected override void Update()
    {
        if (AutoDisable && Time.time > disableTime)
        {
            Collect();
        }

        // Without a target the rocket stays still until its lifetime ends.
        if (target == null)
        {
            return;
        }

        // Steers by lerping toward the raw offset, so farther targets pull harder. For example,
        // direction (1,0), offset (0,10) and t 0.167 give (0.83,1.67), which normalizes to about
        // (0.45,0.89).
        moveDirect = Vector3.Lerp(moveDirect, target.position - transform.position,
            rotateSpeed * Time.deltaTime);

        moveDirect = moveDirect.normalized;
        
        transform.position += moveDirect * Speed * Time.deltaTime;
        angle.z = GameHelper.GetAngle(transform, transform.position + moveDirect);
        transform.eulerAngles = angle;
    }

    protected override void OnTriggerEnter2D(Collider2D collider2D)
    {
        base.OnTriggerEnter2D(collider2D);

        if (myCollider.IsTouchingLayers(groundLayer))
        {
            Collect();
        }
    }

    public override void Collect()
    {
        if (Collected)
        {
            return;
        }

        base.Collect();
        if (effectPrefab != null)
        {
            EffectManager.Instance.Spawner.Spawn(effectPrefab, transform.position, Quaternion.identity);
        }
    }
}
