// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider, CapsuleCollider (the type only),
// Collision, ContactPoint and RaycastHit: collider shapes in local space; Physics turns them into
// world shapes.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger = false;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        // The Rigidbody on this object or the nearest parent, as in Unity.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        internal virtual Physics.Shape WorldShape()
        {
            return null;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        internal override Physics.Shape WorldShape()
        {
            Vector3 half = Physics.Abs(Vector3.Scale(m_Size, transform.lossyScale)) * 0.5f;
            return Physics.Shape.Box(transform.TransformPoint(m_Center), transform.rotation, half);
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private float m_Radius = 0.5f;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal override Physics.Shape WorldShape()
        {
            Vector3 scale = Physics.Abs(transform.lossyScale);
            Vector3 c = transform.TransformPoint(m_Center);
            float r = m_Radius * Math.Max(scale.x, Math.Max(scale.y, scale.z));
            return Physics.Shape.Segment(c, c, r);
        }
    }

    // The game only names the type (a field nothing sets); it has no shape here.
    public class CapsuleCollider : Collider
    {
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    // What OnCollisionEnter receives: the other collider and the contact (normal towards the receiver).
    public class Collision
    {
        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }

        // Unity: the other's Rigidbody object when it has one, else the collider's object.
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }
}
