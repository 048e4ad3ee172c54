// Stand-in for Unity's audio, animation, navigation, rendering, physics-shape and camera components: plain values
// the code sets and reads back. Nothing is drawn or heard; a clip plays for its length (0 for a blank clip); a
// navigation agent walks its path.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Components keep the values set on them, and playing state is worked out from the clock
    /// instead of simulated. A clip's length is always 0 here, unlike Unity's real clip length, so
    /// an AudioSource's isPlaying is always false.
    /// </summary>
    public class AudioClip : Object
    {
        public float length { get; }
    }

    public class AudioSource : Behaviour
    {
        float m_started = float.MinValue;
        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get { return clip != null && Time.realtimeSinceStartup - m_started < clip.length; } }
        public void Play() { m_started = Time.realtimeSinceStartup; }
        public bool loop { get; set; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_parameters = new Dictionary<string, object>();
        public float speed { get; set; } = 1f;
        public void SetInteger(string name, int value) { m_parameters[name] = value; }
        public void SetFloat(string name, float value) { m_parameters[name] = value; }
        public int GetInteger(string name) { return m_parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
        public float GetFloat(string name) { return m_parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }
    }

    /// <summary>A clip's state: its time runs from Play while it plays, until its length.</summary>
    public class AnimationState
    {
        float m_time, m_since;
        internal bool m_playing;
        public float length { get; }
        public float time
        {
            get { return m_time + (m_playing ? Time.time - m_since : 0f); }
            set { m_time = value; m_since = Time.time; }
        }
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                if (!m_states.TryGetValue(name, out AnimationState state)) m_states[name] = state = new AnimationState();
                return state;
            }
        }

        public bool Play(string animation) { AnimationState s = this[animation]; s.time = 0f; s.m_playing = true; return true; }
        public void Stop(string name) { AnimationState s = this[name]; s.m_playing = false; s.time = 0f; }
        /// <summary>
        /// Indexing makes a state for any name, where Unity gives null for an unknown one; length
        /// is 0 here, so IsPlaying is false even right after Play.
        /// </summary>
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s.m_playing && s.time < s.length; }
    }

    public class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
    }

    /// <summary>Keeps the path it is given (a straight line) and walks it at its speed, one step a frame.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float acceleration { get; set; }
        public bool autoBraking { get; set; }
        public float baseOffset { get; set; }
        public float speed { get; set; }
        public float stoppingDistance { get; set; }
        public Vector3 destination { get; set; }
        public bool hasPath { get; private set; }
        public bool pathPending { get { return false; } }
        public NavMeshPath path { get; } = new NavMeshPath();
        public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, destination) : 0f; } }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            path.corners = new[] { transform.position, target };
            return true;
        }

        public void ResetPath() { hasPath = false; path.corners = new Vector3[0]; }
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; ResetPath(); return true; }

        /// <summary>The frame driver's step: each enabled agent with a path moves toward its destination.</summary>
        internal static void MoveAgents(float delta)
        {
            foreach (Object o in SceneObjects())
                if (o is NavMeshAgent a && a.enabled && a.hasPath)
                {
                    Vector3 to = a.destination - a.transform.position;
                    float step = a.speed * delta, left = to.magnitude;
                    // Moves in a straight line, ignoring acceleration, braking and
                    // stoppingDistance, unlike Unity's agent, which follows the navmesh.
                    a.transform.position = left <= step ? a.destination : a.transform.position + to * (step / left);
                    a.path.corners = new[] { a.transform.position, a.destination };
                }
        }
    }

    public class Material : Object
    {
        internal Material() { }
        /// <summary>Nothing is drawn here, and nothing reads an offset back.</summary>
        public void SetTextureOffset(string name, Vector2 offset) { }
        readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        public Color GetColor(string name) { return m_colors.TryGetValue(name, out Color c) ? c : Color.white; }
        public void SetColor(string name, Color color) { m_colors[name] = color; }
    }

    public class Renderer : Component
    {
        Material m_material;
        public bool enabled { get; set; } = true;
        public Material material { get { return m_material ?? (m_material = new Material { name = name + " (Instance)" }); } }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider { }
    public class CharacterController : Collider { }

    /// <summary>No particles are simulated, so there are none to clear.</summary>
    public class ParticleSystem : Component
    {
        public void Clear(bool withChildren = true) { }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Gives an empty Ray, unlike Unity, which casts one from the camera through the screen
        /// point.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(); }
    }
}
