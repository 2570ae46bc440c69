/*
 * Describes one talent as an editor asset: display data, discipline, quality, tags, aim type,
 * animation, prefab, scaling factors, prerequisite lists and ability stats. The description text
 * is built on demand by putting formatted stat values in place of placeholders. The asset also
 * owns a countdown, created on first use, and two events. Callers use TriggerCooldown to notify
 * listeners and start the countdown, and TriggerSkillUse to report a use. Every reference to the
 * same asset instance shares this runtime state.
 */
using System.Collections.Generic;
using NorraVan.Core;
using NorraVan.Game.Combat.Talents;
using NorraVan.Game.Enums;
using NorraVan.Game.Enums.Tags;
using NorraVan.Game.Helpers;
using NorraVan.Game.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace NorraVan.Game.Data {
    [ManageableData]
    [CreateAssetMenu(menuName = "Game/Talent")]
    public class TalentDefinition : ScriptableObject {
        [SerializeField] private string _displayName;
        [TextArea] [SerializeField] private string _description;
        [SerializeField] private Sprite _icon;
        [SerializeField] private TalentDiscipline _discipline;
        [SerializeField] private TalentQuality _quality;
        [SerializeField] private TalentTag _tags;
        [SerializeField] private SkillAimType _aimType;
        [SerializeField] private SpellAnimation _spellAnimation;
        [SerializeField] private Talent _prefab;
        [SerializeField] private float _cooldownTime;
        
        /// <summary>
        /// Not serialized, so it is never saved with the asset and is built from _cooldownTime on
        /// the first access to Cooldown.
        /// </summary>
        private Countdown _countdown;

        /// <summary>
        /// The inspector keeps both scaling factors between 0 and 1.
        /// </summary>
        [Range(0, 1)] [SerializeField] private float _physicalScaling;
        [Range(0, 1)][SerializeField] private float _magicalScaling;

        [SerializeField] private List<TalentDefinition> _all;
        [SerializeField] private List<TalentDefinition> _any;

        public string DisplayName => _displayName;
        /// <summary>
        /// Compiled again on each read, so it always reflects the current stats.
        /// </summary>
        public string Description => CompileDescription();
        public string RawDescription => _description;
        public SkillAimType AimType => _aimType;
        public Sprite Icon => _icon;
        public TalentTag Tags => _tags;
        public TalentDiscipline Discipline => _discipline;
        public TalentQuality Quality => _quality;
        public Talent Prefab => _prefab;
        public SpellAnimation SpellAnimation => _spellAnimation;
        
        public float PhysicalScaling => _physicalScaling;
        public float MagicalScaling => _magicalScaling;
        
        public List<TalentDefinition> AllRequired => _all;
        public List<TalentDefinition> AnyRequired => _any;

        /// <summary>
        /// A talent is active only when its tags include the Active flag; every other talent counts
        /// as passive.
        /// </summary>
        public bool IsActiveSkill => _tags.HasFlag(TalentTag.Active);
        public bool IsPassiveSkill => !IsActiveSkill;

        public AbilityStats Stats => _stats;

        public float CooldownTime => _cooldownTime;

        /// <summary>
        /// Created once, with the cooldown time as it stands at first access; later edits to
        /// _cooldownTime do not change a countdown that already exists.
        /// </summary>
        public Countdown Cooldown {
            get {
                if (_countdown == null) {
                    _countdown = new Countdown(_cooldownTime);
                }

                return _countdown;
            }
        }
        
        /// <summary>
        /// Listeners receive this definition and run before the countdown starts; reading Cooldown
        /// here creates the countdown if it does not exist yet.
        /// </summary>
        public void TriggerCooldown() {
            OnCooldownStarted.Invoke(this);
            Cooldown.Start();
        }

        public void TriggerSkillUse() {
            OnSkillUsed.Invoke();
        }

        public UnityEvent<TalentDefinition> OnCooldownStarted = new();
        public UnityEvent OnSkillUsed = new();

        /// <summary>
        /// Fixed placeholders are replaced first, then each custom stat replaces its own braced
        /// name; for example, a custom stat named Stacks fills "{Stacks}". A custom stat that
        /// shares a fixed name finds nothing left to replace, and unknown placeholders stay as
        /// written.
        /// </summary>
        public string CompileDescription() {
            string compiled = _description
                .Replace("{Damage}", GameText.Format(_stats.Damage, AbilityStatType.Damage))
                .Replace("{DamageType}", GameText.Format(_stats.DamageType))
                .Replace("{Area}", GameText.Format(_stats.Area, AbilityStatType.Area))
                .Replace("{Range}", GameText.Format(_stats.Range, AbilityStatType.Range))
                .Replace("{Interval}", GameText.Format(_stats.Interval, AbilityStatType.Interval))
                .Replace("{Duration}", GameText.Format(_stats.Duration, AbilityStatType.Duration));
            
            // The doubled braces in the interpolated string produce literal braces, so the search
            // text is the stat name wrapped in braces.
            _stats.Custom.ForEach(s => compiled = compiled.Replace($"{{{s.Name}}}", GameText.Format(s.Value, s.Type)));

            return compiled;
        }

        /// <summary>
        /// Passive talents need no animation; an active one is valid only when a SpellAnimation is
        /// assigned.
        /// </summary>
        private bool IsValidClip() {
            if (!IsActiveSkill) return true;
            return _spellAnimation != null;
        }

    #region Stats

        [SerializeField] private AbilityStats _stats;

    #endregion
    }
}
