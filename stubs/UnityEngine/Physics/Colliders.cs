// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider, CapsuleCollider, Collision,
// ContactPoint and RaycastHit: collider shapes in local space; Physics turns them into world shapes.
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

    public class CapsuleCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private float m_Radius = 0.5f;
        [SerializeField] private float m_Height = 2f;
        [SerializeField] private int m_Direction = 1;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        public float height { get { return m_Height; } set { m_Height = value; } }
        // 0 = X, 1 = Y, 2 = Z axis.
        public int direction { get { return m_Direction; } set { m_Direction = value; } }

        internal override Physics.Shape WorldShape()
        {
            Vector3 scale = Physics.Abs(transform.lossyScale);
            Vector3 c = transform.TransformPoint(m_Center);
            Vector3 axis = m_Direction == 0 ? Vector3.right : (m_Direction == 2 ? Vector3.forward : Vector3.up);
            float along = Physics.Get(scale, m_Direction);
            float across = m_Direction == 0 ? Math.Max(scale.y, scale.z) : (m_Direction == 2 ? Math.Max(scale.x, scale.y) : Math.Max(scale.x, scale.z));
            float r = m_Radius * across;
            float half = Math.Max(0f, m_Height * 0.5f * along - r);
            Vector3 worldAxis = transform.rotation * axis * half;
            return Physics.Shape.Segment(c - worldAxis, c + worldAxis, r);
        }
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
