// Stand-in for UnityEngine (Unity engine): renderers, materials, sprites, particles, audio clips, Canvas and CanvasGroup, holding their values. Plain replacement so the game's code runs.
using System;

namespace UnityEngine
{
    public class Material : Object { }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        public Material material;
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }

        public void SetPositions(Vector3[] points) => Array.Copy(points, positions, Math.Min(points.Length, positions.Length));
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>Raised for each one-shot clip (clip, position, volume) so the host can show it.</summary>
        public static event Action<AudioClip, Vector3, float> ClipPlayed;

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) => ClipPlayed?.Invoke(clip, position, volume);
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public float scaleFactor = 1f;
        public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}
