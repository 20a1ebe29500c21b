// Stand-in for Unity's built-in components: camera, canvas, renderers, animator, particles, audio source, 2D physics.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Fixed at portrait 9:16 here; Unity's camera takes its aspect from the screen or render
        /// target size.
        /// </summary>
        public float aspect { get; set; } = 9f / 16f;
        public float orthographicSize { get; set; } = 5f;
        /// <summary>
        /// Disabled cameras can be returned here; Unity's Camera.main only considers enabled ones.
        /// </summary>
        public static Camera main { get { return Engine.FindAll<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); } }

        /// <summary>
        /// Treats the camera as orthographic and unrotated: with orthographicSize 5 and aspect
        /// 0.5625, a point 2.8125 units right of the camera maps to x = 0.5 + 2.8125 / 5.625 = 1.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = position - transform.position;
            return new Vector3(0.5f + local.x / (2f * orthographicSize * aspect), 0.5f + local.y / (2f * orthographicSize), local.z);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
    }

    public class Renderer : Component
    {
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Material sharedMaterial { get; set; } = new Material();
        /// <summary>
        /// Returns the shared material itself; Unity's material getter gives the renderer its own
        /// copy.
        /// </summary>
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) { return state == name; }
    }

    /// <summary>Keeps parameters and triggers; its state is always "Idle".</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public bool isInitialized { get { return true; } }
        public float speed { get; set; } = 1f;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = "Idle" }; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters.Remove(name); }
    }

    public class ParticleSystem : Component
    {
        bool playing;
        bool emissionEnabled = true, collisionEnabled = true, subEmittersEnabled;
        readonly List<ParticleSystem> subSystems = new List<ParticleSystem>();

        public bool isPlaying { get { return playing; } }
        /// <summary>
        /// Marks only this system; Unity's Play() also starts child systems by default.
        /// </summary>
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void Clear() { }
        public void Clear(bool withChildren) { }

        public EmissionModule emission { get { return new EmissionModule { system = this }; } }
        public CollisionModule collision { get { return new CollisionModule { system = this }; } }
        public SubEmittersModule subEmitters { get { return new SubEmittersModule { system = this }; } }

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
        }

        public struct CollisionModule
        {
            internal ParticleSystem system;
            public bool enabled { get { return system.collisionEnabled; } set { system.collisionEnabled = value; } }
        }

        public struct SubEmittersModule
        {
            internal ParticleSystem system;
            public bool enabled { get { return system.subEmittersEnabled; } set { system.subEmittersEnabled = value; } }
            public int subEmittersCount { get { return system.subSystems.Count; } }
            public ParticleSystem GetSubEmitterSystem(int index) { return system.subSystems[index]; }
            public void SetSubEmitterSystem(int index, ParticleSystem sub) { system.subSystems[index] = sub; }
        }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        public AudioClip clip { get; set; }
        public bool isPlaying { get { return playing; } }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; }
        public float volume { get; set; } = 1f;
        /// <summary>
        /// isPlaying stays true until Stop, unlike Unity, where it turns false when a non-looping
        /// clip ends; PlayOneShot plays nothing.
        /// </summary>
        public void Play() { playing = true; }
        public void PlayOneShot(AudioClip clip) { }
        public void Stop() { playing = false; }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public enum ForceMode2D { Force, Impulse }

    public class Collider : Component { }
    public class Joint : Component { }
    public class HingeJoint2D : Behaviour { }

    /// <summary>An axis-aligned box of the given size around the object (rotation is not applied).</summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var body = t.gameObject.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        internal void Bounds(out Vector2 min, out Vector2 max)
        {
            Vector3 scale = transform.lossyScale;
            Vector2 center = transform.TransformPoint(offset);
            Vector2 half = new Vector2(Mathf.Abs(size.x * scale.x) / 2f, Mathf.Abs(size.y * scale.y) / 2f);
            min = center - half;
            max = center + half;
        }

        internal bool Overlaps(Collider2D other)
        {
            Bounds(out Vector2 a0, out Vector2 a1);
            other.Bounds(out Vector2 b0, out Vector2 b1);
            return a0.x <= b1.x && b0.x <= a1.x && a0.y <= b1.y && b0.y <= a1.y;
        }
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic { get; set; }
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public Vector2 velocity { get; set; }
        public float mass = 1f;
        public float rotation { get { return transform.rotation.eulerAngles.z; } set { transform.rotation = Quaternion.Euler(0, 0, value); } }
        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
        public void MovePosition(Vector2 target) { position = target; }
        public void MoveRotation(float angle) { rotation = angle; }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity += force * (mode == ForceMode2D.Impulse ? 1f / mass : Time.fixedDeltaTime / mass);
        }

        public void AddTorque(float torque, ForceMode2D mode)
        {
            // Divides by mass where Unity divides by the body's rotational inertia.
            angularVelocity += torque * Mathf.Rad2Deg * (mode == ForceMode2D.Impulse ? 1f / mass : Time.fixedDeltaTime / mass);
        }

        /// <summary>
        /// Applies only gravity and velocity: no drag and no collision response, both of which
        /// Unity's bodies have.
        /// </summary>
        internal void Step(float dt)
        {
            if (isKinematic) return;
            velocity += new Vector2(0, -9.81f * gravityScale * dt);
            position += velocity * dt;
            if (angularVelocity != 0) rotation += angularVelocity * dt;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        /// <summary>The nearest collider on the masked layers that the ray meets within distance.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D { distance = float.MaxValue };
            foreach (var c in Engine.FindAll<Collider2D>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                c.Bounds(out Vector2 min, out Vector2 max);
                float near = 0, far = distance;
                if (!Slab(origin.x, direction.x, min.x, max.x, ref near, ref far) || !Slab(origin.y, direction.y, min.y, max.y, ref near, ref far)) continue;
                if (near < hit.distance) hit = new RaycastHit2D { collider = c, distance = near };
            }
            return hit;
        }

        static bool Slab(float origin, float dir, float min, float max, ref float near, ref float far)
        {
            if (Mathf.Abs(dir) < 1e-6f) return origin >= min && origin <= max;
            float t1 = (min - origin) / dir, t2 = (max - origin) / dir;
            near = Mathf.Max(near, Mathf.Min(t1, t2));
            far = Mathf.Min(far, Mathf.Max(t1, t2));
            return near <= far;
        }
    }
}
