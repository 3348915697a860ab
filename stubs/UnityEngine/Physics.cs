// Stand-in for the engine's physics and cameras: box colliders aligned with the world axes,
// raycasts against them, and a camera that turns a screen point into a ray.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        /// <summary>
        /// The box's size in world units, centred on the transform's position.
        /// </summary>
        public Vector3 size = Vector3.one;
        public bool isTrigger;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        internal bool Live => m_Enabled && !_destroyed && gameObject.activeInHierarchy;

        internal bool Overlaps(Collider other)
        {
            Vector3 distance = transform.position - other.transform.position;
            Vector3 reach = (size + other.size) / 2;
            return Math.Abs(distance.x) < reach.x && Math.Abs(distance.y) < reach.y && Math.Abs(distance.z) < reach.z;
        }

        /// <summary>
        /// Slab test: the distance along the ray at which it enters the box, or -1.
        /// </summary>
        internal float Hit(Ray ray)
        {
            // Ignores the transform's rotation and scale, unlike Unity's BoxCollider.
            Vector3 min = transform.position - size / 2;
            Vector3 max = transform.position + size / 2;
            // Starting at 0 gives a hit at distance 0 when the ray begins inside the box, where a
            // Unity raycast misses that collider.
            float near = 0;
            float far = float.MaxValue;
            float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] low = { min.x, min.y, min.z };
            float[] high = { max.x, max.y, max.z };
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(direction[axis]) < 1e-8f)
                {
                    if (origin[axis] < low[axis] || origin[axis] > high[axis])
                    {
                        return -1;
                    }
                    continue;
                }
                float t1 = (low[axis] - origin[axis]) / direction[axis];
                float t2 = (high[axis] - origin[axis]) / direction[axis];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : -1;
        }
    }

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
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    public static class Physics
    {
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            int hits = 0;
            foreach (Collider collider in Host.Find<Collider>(false))
            {
                if (hits >= results.Length)
                {
                    break;
                }
                if (!collider.enabled || (layerMask & (1 << collider.gameObject.layer)) == 0
                    || (collider.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore))
                {
                    continue;
                }
                float distance = collider.Hit(ray);
                if (distance >= 0 && distance <= maxDistance)
                {
                    results[hits++] = new RaycastHit { collider = collider, distance = distance };
                }
            }
            return hits;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, unlike Unity, where this is the game window's size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Fixed, unlike Unity's settable fieldOfView.
        /// </summary>
        private const float FieldOfView = 60;

        public int cullingMask = -1;

        /// <summary>
        /// A perspective camera looking along its transform's forward axis, with a vertical field of
        /// view of 60 degrees over the whole screen.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float halfHeight = (float)Math.Tan(FieldOfView * Math.PI / 360);
            float halfWidth = halfHeight * Screen.width / Screen.height;
            Vector3 local = new Vector3((position.x / Screen.width * 2 - 1) * halfWidth, (position.y / Screen.height * 2 - 1) * halfHeight, 1);
            // The ray starts at the camera's position, whereas Unity starts it on the near clip
            // plane.
            return new Ray(transform.position, transform.rotation * local);
        }
    }
}
