// Stand-in for FMOD for Unity (FMODUnity, FMOD.Studio): events are recorded by path instead of played. Plain replacement so the game's code runs.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FMODUnity
{
    [Serializable]
    public struct EventReference
    {
        public string Path;

        public bool IsNull => string.IsNullOrEmpty(Path);
    }

    public static class RuntimeManager
    {
        /// <summary>Paths of the events started so far, in order; the host shows those added since its last print.</summary>
        public static readonly List<string> Played = new();

        public static void PlayOneShot(EventReference eventReference, Vector3 position = default)
        {
            if (!eventReference.IsNull)
                Played.Add(eventReference.Path);
        }

        public static FMOD.Studio.EventInstance CreateInstance(EventReference eventReference) => new(eventReference.Path);

        public static void AttachInstanceToGameObject(FMOD.Studio.EventInstance instance, Transform transform, bool nonRigidbodyVelocity = false)
        {
        }
    }

    /// <summary>The listener; sounds are not positioned here, so it only holds its attenuation object.</summary>
    public class StudioListener : MonoBehaviour
    {
        public GameObject AttenuationObject { get; private set; }

        public void SetAttenuationObject(GameObject attenuationObject) => AttenuationObject = attenuationObject;
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE
    }

    /// <summary>A handle to an event; a default one (never created) does nothing, as an invalid FMOD handle.</summary>
    public struct EventInstance
    {
        private readonly string _path;

        internal EventInstance(string path)
        {
            _path = path;
        }

        public void start()
        {
            if (!string.IsNullOrEmpty(_path))
                FMODUnity.RuntimeManager.Played.Add(_path);
        }

        public void stop(STOP_MODE mode)
        {
        }
    }
}
