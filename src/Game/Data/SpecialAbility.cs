/*
 * Describes an enemy special ability as an asset: its stats, animation clip and playback scale,
 * initial and repeat cooldowns, preparation time and an optional danger indicator.
 */
using System.Linq;
using NorraVan.Game.Indicator;
using UnityEngine;

namespace NorraVan.Game.Data
{
    [CreateAssetMenu(menuName = "Game/Enemy/Special Ability")]
    public class SpecialAbility : ScriptableObject
    {
        [SerializeField] private string _name;
        [SerializeField] private AbilityStats _stats;
        [SerializeField] private bool _expectAnimationEvent;
        [SerializeField] private AnimationClip _clip;
        [SerializeField] private float _initialCooldown;
        [SerializeField] private float _cooldown;
        [SerializeField] private bool _displayDangerIndicator;
        [SerializeField] private DangerIndicator _dangerIndicator;
        /// <summary>
        /// Range attributes keep the inspector value of scale between 0 and 2, and of prepare time
        /// between 0.5 and 10.
        /// </summary>
        [SerializeField, Range(0, 2)] private float _scale = 1;
        [SerializeField, Range(0.5f, 10)] private float _prepareTime = 2f;
        
        public string Name => _name;
        public AbilityStats Stats => _stats;
        public bool ExpectAnimationEvent => _expectAnimationEvent;
        public AnimationClip Clip => _clip;
        public float Scale => _scale;
        public float Cooldown => _cooldown;
        public float InitialCooldown => _initialCooldown;
        public bool DisplayDangerIndicator => _displayDangerIndicator;
        public DangerIndicator DangerIndicator => _dangerIndicator;
        public float PrepareTime => _prepareTime;

        /// <summary>
        /// Passes at once when no animation event is expected. Otherwise the given clip must carry
        /// at least one event calling TriggerSpecialAbility. It checks the clip argument, not
        /// _clip.
        /// </summary>
        private bool CheckIfExpectedEventExists(AnimationClip clip)
        {
            if (!_expectAnimationEvent)
            {
                return true;
            }
            return clip.events.Any(e => e.functionName == "TriggerSpecialAbility");
        }
    }
}
