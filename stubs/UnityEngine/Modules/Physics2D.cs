// Stands in for Unity: 2D physics bodies and colliders (Rigidbody2D, Collider2D, BoxCollider2D), without collisions.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity { get; set; }

        public float linearVelocityX
        {
            get { return linearVelocity.x; }
            set { linearVelocity = new Vector2(value, linearVelocity.y); }
        }

        // Moves the body by its velocity each fixed step; no gravity, no contacts.
        private void FixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            Vector2 v = linearVelocity;
            if (v.x != 0f || v.y != 0f)
                transform.position += new Vector3(v.x * dt, v.y * dt, 0f);
        }
    }

    // The host sends OnTriggerEnter2D itself, so colliders carry no shape.
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
    }
}
