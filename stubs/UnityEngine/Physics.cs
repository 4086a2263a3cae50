// Stand-in for Unity's physics and cameras: Rigidbody integrated in the fixed step, box colliders,
// Physics.Raycast against the active colliders, and Camera.ScreenPointToRay for the pointer.
// The drag strip is flat: the ground carries the cars' weight, so gravity is left out.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Moves rigidbodies by their summed forces each fixed step, with no gravity, and answers
    /// raycasts with box tests on enabled colliders. ForceMode here lacks Unity's Impulse and
    /// VelocityChange.
    /// </summary>
    public enum ForceMode { Force, Acceleration }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2,
        FreezeRotationY = 32
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        public Vector3 velocity;
        Vector3 acceleration;

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            float m = mass > 0f ? mass : 1f;
            acceleration += mode == ForceMode.Force ? force / m : force;
        }

        internal void Integrate(float dt)
        {
            if (isKinematic)
            {
                acceleration = Vector3.zero;
                return;
            }
            velocity = (velocity + acceleration * dt) * Mathf.Max(0f, 1f - drag * dt);
            acceleration = Vector3.zero;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0f;
            transform.position += velocity * dt;
        }
    }

    public class Collider : Component
    {
        [SerializeField] bool isEnabled = true;
        public Vector3 size = Vector3.one;

        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }

        // Distance along the ray to this collider's box, or -1 when the ray misses it.
        internal float Hit(Ray ray)
        {
            Quaternion inverse = Quaternion.Inverse(transform.rotation);
            Vector3 half = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            Vector3 o = inverse * (ray.origin - transform.position);
            Vector3 d = inverse * ray.direction;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] origin = { o.x, o.y, o.z }, dir = { d.x, d.y, d.z }, extent = { Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z) };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dir[i]) < 1e-8f)
                {
                    if (Math.Abs(origin[i]) > extent[i]) return -1f;
                    continue;
                }
                float t1 = (-extent[i] - origin[i]) / dir[i];
                float t2 = (extent[i] - origin[i]) / dir[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (far < near || far < 0f) return -1f;
            // An origin inside the box gives distance 0 and counts as a hit, whereas Unity's
            // raycasts skip colliders that contain their origin.
            return Math.Max(near, 0f);
        }
    }

    public class BoxCollider : Collider { }

    /// <summary>
    /// A MeshCollider is tested here as a box of the given size, whereas Unity tests against its
    /// mesh.
    /// </summary>
    public class MeshCollider : Collider { }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            float best = float.PositiveInfinity;
            foreach (Collider c in Engine.ActiveObjects().OfType<Collider>())
            {
                if (!c.enabled) continue;
                float d = c.Hit(ray);
                if (d < 0f || d > maxDistance || d >= best) continue;
                best = d;
                hit.collider = c;
            }
            return hit.collider != null;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 1f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public Matrix4x4 projectionMatrix;

        public void ResetProjectionMatrix() { projectionMatrix = new Matrix4x4(); }

        public void ResetWorldToCameraMatrix() { }

        float UnitsPerPixel(float distance)
        {
            float halfHeight = orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            return 2f * halfHeight / Screen.height;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float k = UnitsPerPixel(1f);
            Vector3 offset = transform.right * ((position.x - Screen.width / 2f) * k) + transform.up * ((position.y - Screen.height / 2f) * k);
            if (orthographic) return new Ray(transform.position + offset, transform.forward);
            // This ray starts at the camera's position, whereas Unity's starts on the near clip
            // plane.
            return new Ray(transform.position, transform.forward + offset);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float k = UnitsPerPixel(orthographic ? 1f : local.z);
            return new Vector3(local.x / k + Screen.width / 2f, local.y / k + Screen.height / 2f, local.z);
        }
    }
}
