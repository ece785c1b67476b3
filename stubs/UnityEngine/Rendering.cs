// Stand-in for the Unity engine (not rebuilt): rendering, audio and particles are plain holders of
// the values the scripts set and read; nothing is drawn or played (animation: Animation.cs). A trail records where its object went.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }

    public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public SpriteMaskInteraction maskInteraction { get; set; }
        /// <summary>Sprites carry no size here: the bounds are the point where the renderer is.</summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class TrailRenderer : Renderer, ITicker
    {
        [System.NonSerialized] readonly List<(Vector3 at, float time)> points = new List<(Vector3, float)>();
        public float time { get; set; } = 5f;
        public float minVertexDistance { get; set; } = 0.1f;
        public bool emitting { get; set; } = true;
        public int positionCount => points.Count;

        public int GetPositions(Vector3[] positions)
        {
            int n = Mathf.Min(positions.Length, points.Count);
            for (int i = 0; i < n; i++) positions[i] = points[i].at;
            return n;
        }

        public void Clear() => points.Clear();

        void ITicker.Tick()
        {
            points.RemoveAll(p => Time.time - p.time > time);
            Vector3 pos = transform.position;
            if (emitting && (points.Count == 0 || Vector3.Distance(points[points.Count - 1].at, pos) >= minVertexDistance))
                points.Add((pos, Time.time));
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class ParticleSystemRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        float startLifetime = 5f, rateOverDistanceMultiplier = 1f;
        int maxParticles = 1000;
        public bool isPlaying { get; private set; }
        public bool isStopped => !isPlaying;

        IEnumerable<ParticleSystem> Systems(bool withChildren) =>
            withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public void Play(bool withChildren = true) { foreach (ParticleSystem ps in Systems(withChildren)) ps.isPlaying = true; }
        public void Stop(bool withChildren = true) { foreach (ParticleSystem ps in Systems(withChildren)) ps.isPlaying = false; }
        /// <summary>
        /// Clear does nothing in this stub, since no particles exist; Unity removes every live
        /// particle of the system and, by default, of its children.
        /// </summary>
        public void Clear(bool withChildren = true) { }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        // The modules write through to their system, as in Unity.
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            /// <summary>
            /// Only the curve's constantMax is kept, so reading it back gives a plain constant;
            /// Unity keeps the whole curve, including its mode and minimum.
            /// </summary>
            public MinMaxCurve startLifetime { get => ps.startLifetime; set => ps.startLifetime = value.constantMax; }
            public int maxParticles { get => ps.maxParticles; set => ps.maxParticles = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public float rateOverDistanceMultiplier { get => ps.rateOverDistanceMultiplier; set => ps.rateOverDistanceMultiplier = value; }
        }

        public struct MinMaxCurve
        {
            public float constantMax;
            public MinMaxCurve(float constant) { constantMax = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;
        public UnityEngine.Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        /// <summary>Unity's delay in samples at 44.1 kHz: nothing is heard here, so it plays at once.</summary>
        public void Play(ulong delay) => isPlaying = true;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// PlayOneShot does nothing in this stub; Unity plays the clip once through this source,
        /// over whatever the source is already playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main =>
            GameObject.FindGameObjectsWithTag("MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>Orthographic projection onto a screen of Screen.width x Screen.height pixels.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((d.x / (orthographicSize * aspect) + 1) * Screen.width / 2, (d.y / orthographicSize + 1) * Screen.height / 2, d.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 d = new Vector3((p.x * 2 / Screen.width - 1) * orthographicSize * aspect, (p.y * 2 / Screen.height - 1) * orthographicSize, p.z);
            return transform.position + transform.rotation * d;
        }
    }
}
