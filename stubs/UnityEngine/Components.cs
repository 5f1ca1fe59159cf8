// Stand-in for the engine's built-in components: physics body, colliders, particles, renderers, audio source, camera, animator.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Integrate moves the body once per frame by the frame's deltaTime and resolves no collisions,
    /// unlike Unity, whose physics engine steps on a fixed timestep and handles contacts.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float drag;
        public bool useGravity = true;
        public bool isKinematic;

        internal void Integrate(float dt)
        {
            if (isKinematic) return;
            if (useGravity) velocity += Physics.gravity * dt;
            velocity *= 1 / (1 + drag * dt);
            transform.position += velocity * dt;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class MeshCollider : Collider { }

    public class Collision
    {
        /// <summary>HOST: a contact with that object.</summary>
        public Collision(GameObject other) => gameObject = other;

        public GameObject gameObject { get; }
    }

    /// <summary>A playing system that does not loop stops after its duration and sends OnParticleSystemStopped to its object.</summary>
    public class ParticleSystem : Component
    {
        [SerializeField] MinMaxGradient startColor = new MinMaxGradient(Color.white);
        [SerializeField] MinMaxCurve gravityModifier;
        [SerializeField] float duration = 1;
        [SerializeField] bool loop;
        float elapsed;
        bool stopped;

        /// <summary>
        /// A new system is not playing until Play is called, unlike Unity, where a system plays on
        /// awake by default.
        /// </summary>
        public bool isPlaying { get; private set; }
        public MainModule main => new MainModule(this);

        public void Play()
        {
            isPlaying = true;
            stopped = false;
            elapsed = 0;
        }

        public void Stop()
        {
            if (isPlaying) stopped = true;
            isPlaying = false;
        }

        internal void Tick(float dt)
        {
            if (isPlaying && !loop && (elapsed += dt) >= duration) Stop();
            if (!stopped) return;
            stopped = false;
            // The message goes out whenever a playing system stops, while Unity sends it only when
            // the main module's stopAction is Callback.
            gameObject.SendMessage("OnParticleSystemStopped");
        }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) => this.system = system;

            public MinMaxGradient startColor { get => system.startColor; set => system.startColor = value; }
            public MinMaxCurve gravityModifier { get => system.gravityModifier; set => system.gravityModifier = value; }
            public bool loop { set => system.loop = value; }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public float constant, constantMin, constantMax;

            public MinMaxCurve(float min, float max) { constant = 0; constantMin = min; constantMax = max; }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public Color color, colorMin, colorMax;

            public MinMaxGradient(Color color) { this.color = colorMin = colorMax = color; }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public bool receiveShadows = true;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        bool ownMaterial;

        /// <summary>This renderer's own material: a copy of the shared one, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial) sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
                ownMaterial = true;
                return sharedMaterial;
            }
            set { sharedMaterial = value; ownMaterial = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public Gradient colorGradient = new Gradient();
        /// <summary>
        /// Does nothing in this stub, while Unity's Clear removes every point of the trail.
        /// </summary>
        public void Clear() { }
    }

    public class MeshFilter : Component { }

    public class Camera : Behaviour { }

    public class Animator : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;

        public bool isPlaying { get; private set; }
        public float time { get; set; }

        public void Play() { isPlaying = clip != null; time = 0; }
        public void Stop() { isPlaying = false; time = 0; }

        internal void Tick(float dt)
        {
            if (!isPlaying) return;
            time += dt;
            if (clip == null || clip.length <= 0 || time < clip.length) return;
            if (loop) time %= clip.length;
            else Stop();
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}
