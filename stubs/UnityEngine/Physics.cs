// A stand-in for Unity, not Unity: axis-aligned colliders, raycasts, a character controller that
// lands on what is below it, and camera rays. Written from what the game's scripts call.
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Collide,
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int value) => new() { value = value };
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; }

        public Vector3 direction { get; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }

        public Vector3 point { get; internal set; }
    }

    /// <summary>
    /// An axis-aligned box about its object's position.
    /// </summary>
    public abstract class Collider : Component
    {
        public bool enabled = true;

        internal abstract (Vector3 Min, Vector3 Max) Bounds { get; }

        /// <summary>
        /// The distance along a unit direction to the box; a ray that starts inside does not hit.
        /// </summary>
        internal bool Hit(Vector3 origin, Vector3 direction, out float distance)
        {
            var (min, max) = Bounds;
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { direction.x, direction.y, direction.z };
            float[] lo = { min.x, min.y, min.z };
            float[] hi = { max.x, max.y, max.z };
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (System.MathF.Abs(d[i]) < 1e-7f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        near = float.PositiveInfinity;
                    }

                    continue;
                }

                float t1 = (lo[i] - o[i]) / d[i];
                float t2 = (hi[i] - o[i]) / d[i];
                near = System.MathF.Max(near, System.MathF.Min(t1, t2));
                far = System.MathF.Min(far, System.MathF.Max(t1, t2));
            }

            distance = near;
            return near >= 0f && near <= far;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override (Vector3 Min, Vector3 Max) Bounds
        {
            get
            {
                Vector3 middle = transform.position + center;
                return (middle - (size * 0.5f), middle + (size * 0.5f));
            }
        }
    }

    /// <summary>
    /// An upright box of its height and radius; Move stops a fall on the top of what is below.
    /// </summary>
    public class CharacterController : Collider
    {
        public float height = 2f;
        public float radius = 0.5f;
        public Vector3 center;
        public float stepOffset;
        public float slopeLimit;

        public bool isGrounded { get; private set; }

        internal override (Vector3 Min, Vector3 Max) Bounds
        {
            get
            {
                Vector3 middle = transform.position + center;
                var half = new Vector3(radius, height * 0.5f, radius);
                return (middle - half, middle + half);
            }
        }

        /// <summary>
        /// Sideways motion passes through other colliders, and stepOffset and slopeLimit are never
        /// read, unlike Unity, where walls block the controller, it climbs steps up to stepOffset
        /// and slopes steeper than slopeLimit stop it.
        /// </summary>
        public void Move(Vector3 motion)
        {
            transform.position += new Vector3(motion.x, 0f, motion.z);
            var (min, max) = Bounds;
            float fall = motion.y;
            isGrounded = false;
            foreach (var other in SceneManager.Components<Collider>(false))
            {
                var (otherMin, otherMax) = other.Bounds;
                bool below = other != this && other.enabled && motion.y <= 0f
                    && otherMin.x < max.x && otherMax.x > min.x && otherMin.z < max.z && otherMax.z > min.z
                    && otherMax.y <= min.y + 0.01f && otherMax.y >= min.y + fall;
                if (below)
                {
                    fall = otherMax.y - min.y;
                    isGrounded = true;
                }
            }

            transform.position += new Vector3(0f, fall, 0f);
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>
        /// The nearest enabled collider on an active object whose layer is in the mask.
        /// </summary>
        public static bool Raycast(
            Vector3 origin,
            Vector3 direction,
            out RaycastHit hitInfo,
            float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            Vector3 unit = direction.normalized;
            if (unit.magnitude == 0f)
            {
                return false;
            }

            float nearest = maxDistance;
            foreach (var collider in SceneManager.Components<Collider>(false))
            {
                // The queryTriggerInteraction argument is ignored, and no collider here is a
                // trigger, unlike Unity, which can skip or include triggers.
                if (collider.enabled && (layerMask & (1 << collider.gameObject.layer)) != 0
                    && collider.Hit(origin, unit, out float distance) && distance <= nearest)
                {
                    nearest = distance;
                    hitInfo = new RaycastHit { collider = collider, point = origin + (unit * distance) };
                }
            }

            return hitInfo.collider is not null;
        }

        public static bool Raycast(
            Ray ray,
            out RaycastHit hitInfo,
            float maxDistance,
            int layerMask,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        /// <summary>
        /// Colliders read their transforms on every query, so there is nothing to push.
        /// </summary>
        public static void SyncTransforms()
        {
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed, unlike Unity, which reports the real window size.
        /// </summary>
        public static int width => 1920;

        public static int height => 1080;
    }

    /// <summary>
    /// A camera with a 60° vertical field of view; it draws nothing.
    /// </summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// Gives the first enabled camera of any tag, unlike Unity, which looks only for a camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => SceneManager.Components<Camera>(false).FirstOrDefault(c => c.enabled);

        public Ray ViewportPointToRay(Vector3 position) =>
            ScreenPointToRay(new Vector3(position.x * Screen.width, position.y * Screen.height));

        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = System.MathF.Tan(System.MathF.PI / 6f);
            float x = ((position.x / Screen.width * 2f) - 1f) * tan * Screen.width / Screen.height;
            float y = ((position.y / Screen.height * 2f) - 1f) * tan;
            return new Ray(transform.position, transform.forward + (transform.right * x) + (transform.up * y));
        }
    }
}
