// Stand-in for UnityEngine.Rigidbody, ConstantForce, Joint, ForceMode and RigidbodyConstraints:
// the body data that Physics.Simulate integrates (forces wait for the next fixed step, as in Unity).
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_Drag = 0f;
        [SerializeField] private float m_AngularDrag = 0.05f;
        [SerializeField] private bool m_UseGravity = true;
        [SerializeField] private bool m_IsKinematic = false;
        [SerializeField] private RigidbodyConstraints m_Constraints = RigidbodyConstraints.None;

        private Vector3 _velocity;
        private Vector3 _angularVelocity;
        // Forces added since the last step, by mode.
        private Vector3 _force;
        private Vector3 _acceleration;
        private Vector3 _impulse;
        private Vector3 _velocityChange;

        public float mass { get { return m_Mass; } set { m_Mass = value; } }
        public float drag { get { return m_Drag; } set { m_Drag = value; } }
        public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
        public RigidbodyConstraints constraints { get { return m_Constraints; } set { m_Constraints = value; } }
        public float maxDepenetrationVelocity { get; set; } = 1e32f;

        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set
            {
                m_IsKinematic = value;
                if (value)
                {
                    // A kinematic body is moved by its transform only: it keeps no velocity or pending force.
                    _velocity = Vector3.zero;
                    _angularVelocity = Vector3.zero;
                    ClearForces();
                }
            }
        }

        public Vector3 velocity { get { return _velocity; } set { _velocity = Physics.Freeze(value, m_Constraints); } }
        public Vector3 angularVelocity { get { return _angularVelocity; } set { _angularVelocity = value; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic)
            {
                return;
            }
            switch (mode)
            {
                case ForceMode.Force: _force = _force + force; break;
                case ForceMode.Acceleration: _acceleration = _acceleration + force; break;
                case ForceMode.Impulse: _impulse = _impulse + force; break;
                default: _velocityChange = _velocityChange + force; break;
            }
        }

        // Unity: the force points from the explosion to the body and falls off linearly to zero at the
        // radius (0 = no limit); it is applied as a force over the next step.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 dir = transform.position - explosionPosition;
            float dist = dir.magnitude;
            if (dist < 1e-6f || (explosionRadius > 0f && dist > explosionRadius))
            {
                return;
            }
            float amount = explosionRadius > 0f ? explosionForce * (1f - dist / explosionRadius) : explosionForce;
            AddForce(dir / dist * amount, ForceMode.Force);
        }

        private void ClearForces()
        {
            _force = Vector3.zero;
            _acceleration = Vector3.zero;
            _impulse = Vector3.zero;
            _velocityChange = Vector3.zero;
        }

        // One fixed step of velocity: pending forces, ConstantForce, gravity, drag, constraints.
        internal void IntegrateVelocity(float dt, Vector3 gravity)
        {
            float invMass = m_Mass > 0f ? 1f / m_Mass : 0f;
            Vector3 dv = (_force * invMass + _acceleration) * dt + _impulse * invMass + _velocityChange;
            Vector3 torque = Vector3.zero;
            ConstantForce constant = GetComponent<ConstantForce>();
            if (constant != null && constant.enabled)
            {
                dv = dv + (constant.force + transform.rotation * constant.relativeForce) * invMass * dt;
                torque = transform.rotation * constant.relativeTorque;
            }
            ClearForces();
            if (m_UseGravity)
            {
                dv = dv + gravity * dt;
            }
            _velocity = Physics.Freeze((_velocity + dv) * Math.Max(0f, 1f - m_Drag * dt), m_Constraints);
            _angularVelocity = (_angularVelocity + torque * invMass * dt) * Math.Max(0f, 1f - m_AngularDrag * dt);
            if ((m_Constraints & RigidbodyConstraints.FreezeRotationX) != 0) { _angularVelocity.x = 0f; }
            if ((m_Constraints & RigidbodyConstraints.FreezeRotationY) != 0) { _angularVelocity.y = 0f; }
            if ((m_Constraints & RigidbodyConstraints.FreezeRotationZ) != 0) { _angularVelocity.z = 0f; }
        }

        internal void Hold()
        {
            _velocity = Vector3.zero;
            _angularVelocity = Vector3.zero;
            ClearForces();
        }
    }

    // Unity's ConstantForce: a force (world and local) and a local torque added every fixed step.
    public class ConstantForce : Behaviour
    {
        [SerializeField] private Vector3 m_Force;
        [SerializeField] private Vector3 m_RelativeForce;
        [SerializeField] private Vector3 m_RelativeTorque;

        public Vector3 force { get { return m_Force; } set { m_Force = value; } }
        public Vector3 relativeForce { get { return m_RelativeForce; } set { m_RelativeForce = value; } }
        public Vector3 relativeTorque { get { return m_RelativeTorque; } set { m_RelativeTorque = value; } }
    }

    // Unity's Joint, plainly: while a joint lives on a body's object, the body hangs still at its place
    // (no swing); destroying the joint lets it fall.
    public class Joint : Component
    {
    }
}
