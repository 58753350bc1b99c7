/*
 * Nudges its root away from any trigger it overlaps, at most once per frame, while the Spine
 * animation is Idle or an Attack, which keeps bodies from stacking.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
public class PerfectOverlap : MonoBehaviour
{
    [SerializeField]
    private float translateSpeed = 0.25f;
    [SerializeField]
    private Transform root;
    [SerializeField]
    private SkeletonAnimation skeletonAnimation;
    private int frameStay;
    void Reset()
    {
        // Reset runs when the component is added or reset in the editor, filling in the root and
        // its first SkeletonAnimation.
        root = this.transform.root;
        skeletonAnimation = root?.GetComponentInChildren<SkeletonAnimation>();
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // OnTriggerStay2D fires once per overlapping collider; this guard applies only the first
        // one each frame.
        if (frameStay == Time.frameCount) return;
        frameStay = Time.frameCount;

        if (collision.gameObject == this.gameObject) return;
        if (skeletonAnimation == null) return;
        if (skeletonAnimation.AnimationName == null) return;
        if (skeletonAnimation.AnimationName != "Idle" && !skeletonAnimation.AnimationName.Contains("Attack")) return;

        // Pushes away from the other collider: right when this is to its right, otherwise left.
        Vector3 direction = transform.position.x > collision.transform.position.x ? Vector3.right : Vector3.left;
        root.Translate(direction * translateSpeed * Time.deltaTime);
    }
}
