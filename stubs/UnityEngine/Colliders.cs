// Stand-in for UnityEngine's 2D colliders and Collision2D: shapes hold their settings; nothing touches.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        // Serialized, as Unity's is: a prefab's file sets it, and a clone keeps it.
        public bool isTrigger;

        // No physics world: a collider touches nothing and contains no point.
        public bool OverlapPoint(Vector2 point) => false;
        public bool IsTouchingLayers(int layerMask) => false;
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
    }

    public class Collision2D
    {
        private readonly Collider2D collider;

        // Stand-in only: whoever plays the physics' part builds the collision with the collider that was hit.
        public Collision2D(Collider2D collider) { this.collider = collider; }

        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
    }
}
