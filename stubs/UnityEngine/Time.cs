// Stand-in for UnityEngine (Unity engine): Time, Random, Debug, LayerMask. Plain replacement so the game's code runs.
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Random
    {
        static System.Random _rng = new System.Random();

        public static void InitState(int seed) => _rng = new System.Random(seed);
        /// <summary>
        /// NextDouble never reaches 1, so value and the float Range never return their upper end,
        /// whereas Unity's are inclusive at both ends.
        /// </summary>
        public static float value => (float)_rng.NextDouble();
        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive > minInclusive ? _rng.Next(minInclusive, maxExclusive) : minInclusive;
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), a = Range(0f, 2f * Mathf.PI), r = MathF.Sqrt(1f - z * z);
                return new Vector3(r * MathF.Cos(a), r * MathF.Sin(a), z);
            }
        }
        public static Vector3 insideUnitSphere => onUnitSphere * MathF.Cbrt(value);
    }

    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        // Where log lines go; the host may replace it.
        public static Action<LogType, string> Handler = (type, text) => Console.Error.WriteLine($"[{type}] {text}");

        /// <summary>
        /// The context argument is ignored here, while Unity uses it to point at the object in the
        /// editor.
        /// </summary>
        public static void Log(object message, Object context = null) => Handler(LogType.Log, message?.ToString());
        public static void LogWarning(object message, Object context = null) => Handler(LogType.Warning, message?.ToString());
        public static void LogError(object message, Object context = null) => Handler(LogType.Error, message?.ToString());
        public static void LogException(Exception exception, Object context = null) => Handler(LogType.Exception, exception.ToString());
    }

    [Serializable]
    public struct LayerMask
    {
        [SerializeField] int m_Mask;

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };
    }
}
