// Stand-in for the Unity engine's physics objects, without simulation: the host moves bodies and reports contacts.
namespace UnityEngine
{
    public enum ForceMode { Impulse = 1 }

    [System.Flags]
    public enum RigidbodyConstraints { None = 0, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64 }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;
        public RigidbodyConstraints constraints;
        public Vector3 velocity;
        public Vector3 angularVelocity;

        /// <summary>An impulse: the velocity changes by force / mass.</summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (!isKinematic) velocity += force / mass;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider { }

    public class MeshCollider : Collider { }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    /// <summary>A contact, as the host reports it.</summary>
    public class Collision
    {
        public Collider collider { get; private set; }
        public ContactPoint[] contacts { get; private set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Collision(Collider other, Vector3 point)
        {
            collider = other;
            contacts = new[] { new ContactPoint { point = point } };
        }
    }
}
