/*
 * Serializable VFX entries: a component holding a VisualEffect and a ParticleSystem with a play
 * action and dispose timing, plus effect-and-delay pairs for disposing each effect kind.
 */
using NorraVan.Game.Managers;
using System;
using UnityEngine;
using UnityEngine.VFX;

namespace NorraVan.Game.Gameplay.VFX
{
    /// <summary>
    /// Instantiate, Play or Dispose, chosen per component.
    /// </summary>
    public enum VFXObjectPlayAction
    {
        Instantiate,
        Play,
        Dispose
    }

    [Serializable]
    public struct VFXObjectComponent
    {
        public VisualEffect VisualEffect;
        public ParticleSystem ParticleSystem;
        public VFXObjectPlayAction PlayAction;
        public bool DelayedDispose;
        public float DisposeTime;
    }

    [Serializable]
    public struct VisualEffectDispose
    {
        public VisualEffect VisualEffect;
        public float Delay;
    }

    [Serializable]
    public struct ParticleSystemDispose
    {
        public ParticleSystem ParticleSystem;
        public float Delay;
    }
}
