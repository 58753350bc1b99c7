/*
 * A bullet that bounces. On each trigger contact it raycasts a little past its radius along
 * Velocity, and when the ray hits layerMask it reflects Velocity about the hit normal.
 */
using Spine;
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class EnemyBulletReflex : EnemyBullet
{
    [SerializeField] private int jumpCount = 3;
    [SerializeField] private LayerMask layerMask;
    private int passedTime;
    private CircleCollider2D col;

    private void Awake()
    {
        col = GetComponent<CircleCollider2D>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Counting starts at 1, so with jumpCount 3 it reflects twice (1 to 2, then 2 to 3) and
        // the next contact collects it.
        passedTime = 1;
    }

    protected override void OnTriggerEnter2D(Collider2D collider2D)
    {
        base.OnTriggerEnter2D(collider2D);

        if (passedTime < jumpCount)
        {
            var hit = Physics2D.Raycast(transform.position, Velocity,col.radius+0.2f, layerMask);
            if (hit.collider != null)
            {
                passedTime++;
                Velocity = Vector3.Reflect(Velocity, hit.normal);
            }
        }
        else if (passedTime >= jumpCount)
        {
            this.Collect();
        }
    }
}
