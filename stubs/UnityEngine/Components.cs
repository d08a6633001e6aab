// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI): components that only hold state.
// No sound is played, no particle, sprite, line or UI element is drawn and no collision is detected.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        [SerializeField] bool m_Playing;
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        public bool isPlaying => m_Playing;

        public void Play() => m_Playing = true;
        public void Stop() => m_Playing = false;
        public void PlayOneShot(AudioClip clip) => oneShots.Add(clip);
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float startLifetime = 1f;
        [SerializeField] bool m_Playing = true;
        [SerializeField] bool m_Emitting = true;

        public bool isPlaying => m_Playing;
        public EmissionModule emission => new EmissionModule { system = this };

        public void Play() => m_Playing = true;
        public void Pause() => m_Playing = false;

        // A handle: setting enabled on a copy changes the particle system itself.
        public struct EmissionModule
        {
            internal ParticleSystem system;

            public bool enabled { get => system.m_Emitting; set => system.m_Emitting = value; }
        }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }

    public class Renderer : Behaviour { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public Vector3 GetPosition(int index) => m_Positions[index];
    }

    public class Collider2D : Behaviour { }

    public class EdgeCollider2D : Collider2D
    {
        [SerializeField] Vector2[] m_Points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        // Read and written as copies, as the engine hands them.
        public Vector2[] points { get => (Vector2[])m_Points.Clone(); set => m_Points = (Vector2[])value.Clone(); }
    }

    // Its velocity moves the transform at each physics step.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    // Set triggers stay readable until reset; no state machine runs.
    public class Animator : Behaviour
    {
        public readonly HashSet<string> triggers = new HashSet<string>();

        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public class CanvasRenderer
    {
        float alpha = 1f;

        public void SetAlpha(float alpha) => this.alpha = alpha;
        public float GetAlpha() => alpha;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        readonly CanvasRenderer renderer = new CanvasRenderer();

        public CanvasRenderer canvasRenderer => renderer;

        // Nothing is animated: the target alpha is set at once.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => renderer.SetAlpha(alpha);
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : Behaviour { }
}
