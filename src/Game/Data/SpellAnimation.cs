/*
 * Pairs a spell-cast animation clip with a playback scale, limited to 0–3 in the inspector, and an
 * FMOD audio event.
 */
using System.Linq;
using FMODUnity;
using UnityEngine;

namespace NorraVan.Game.Data
{
    [CreateAssetMenu(menuName = "Game/Animations/Spell Cast")]
    public class SpellAnimation : ScriptableObject
    {
        [SerializeField] private AnimationClip _clip;
        [SerializeField, Range(0, 3)] private float _scale = 1;
        [SerializeField] private EventReference _audioEvent;

        public AnimationClip Clip => _clip;
        public float Scale => _scale;
        public EventReference AudioEvent => _audioEvent;

        /// <summary>
        /// True only when the clip has both a StartSpell and a StartAudio animation event; if
        /// either one is missing, the result is false.
        /// </summary>
        private bool HasProperAnimationEvent(AnimationClip clip)
        {
            return clip.events.Any(e => e.functionName == "StartSpell") &&
                   clip.events.Any(e => e.functionName == "StartAudio");
        }
    }
}
