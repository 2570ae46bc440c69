/*
 * Holds the player's learned talents and four skill slots, and turns skill-key input into spell
 * casts. Learning a talent spawns its prefab, records it, puts active skills in the first free
 * slot, raises the level and the learned event, and grows additive power modifiers by the talent's
 * scaling. A cast goes from UseSkill to CastSpell, which plays the animation, though UseSkill may
 * first raise aim events for aimed skills. Animation callbacks then play the spell audio and, in
 * StartSpell, trigger the cooldown and skill use, while active cooldowns tick every LateUpdate.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using NorraVan.Game.AI;
using NorraVan.Game.Combat.Talents;
using NorraVan.Game.Data;
using NorraVan.Game.ChannelSystem.Channels;
using UnityEngine;
using Code.Utils;
using UnityEngine.Events;
using Qualador.Library.Statistics;

namespace NorraVan.Game.Player
{
    public class PlayerTalents : MonoBehaviour
    {
        public List<TalentDefinition> ActiveTalents => _activeTalents;
        public List<TalentDefinition> Acquired => _talentDefinitions;
        public Transform PowersContainer => _powersContainer;
        /// <summary>
        /// Equals the number of learned talents, both active and passive, and starts at 0 in Awake.
        /// </summary>
        public ObservableValue<int> CurrentLevel { get; private set; } = new();
        public ObservableValue<TalentDefinition> SkillSlot1 => _skillSlot1;
        public ObservableValue<TalentDefinition> SkillSlot2 => _skillSlot2;
        public ObservableValue<TalentDefinition> SkillSlot3 => _skillSlot3;
        public ObservableValue<TalentDefinition> SkillSlot4 => _skillSlot4;

        [SerializeField] private List<TalentDefinition> _startingLoadout = new();
        [SerializeField] private Transform _powersContainer;
        [SerializeField] private PlayerAvatar _playerAvatar;
        [SerializeField] private PlayerInputChannel _playerInputChannel;
        [SerializeField] private PlayerAnimationController _playerAnimationController;
        [SerializeField] private TalentDefinitionChannel _onTalentLearned;

        /// <summary>
        /// Holds the skill that has been chosen but not yet started. It links UseSkill, CastSpell
        /// and the animation callbacks, and it is cleared when the spell starts or when the same
        /// skill is pressed again.
        /// </summary>
        private TalentDefinition _currentlyCastedSpell;

        private List<TalentDefinition> _talentDefinitions = new();
        private List<TalentDefinition> _activeTalents = new();
        private ObservableValue<TalentDefinition> _skillSlot1 = new();
        private ObservableValue<TalentDefinition> _skillSlot2 = new();
        private ObservableValue<TalentDefinition> _skillSlot3 = new();
        private ObservableValue<TalentDefinition> _skillSlot4 = new();

        public readonly UnityEvent<TalentDefinition> OnAimStarted = new();
        public readonly UnityEvent<TalentDefinition> OnAimedSpellCasted = new();
        public readonly UnityEvent OnAimCanceled = new();
        
        /// <summary>
        /// Each power stat carries one additive modifier, and ApplyScaling swaps it for a larger
        /// one instead of stacking new modifiers.
        /// </summary>
        private StatModifier _physicalScalingBuff;
        private StatModifier _magicalScalingBuff;

        private void Awake()
        {
            _playerInputChannel.OnUseFirstSkill.AddListener(UseFirstSkill);
            _playerInputChannel.OnUseSecondSkill.AddListener(UseSecondSkill);
            _playerInputChannel.OnUseThirdSkill.AddListener(UseThirdSkill);
            _playerInputChannel.OnUseFourthSkill.AddListener(UseFourthSkill);

            _playerAnimationController.OnStartSpell.AddListener(StartSpell);
            _playerAnimationController.OnSpellCastAudio.AddListener(StartSpellAudio);

            CurrentLevel.Value = 0;
        }

        private void UseFirstSkill(KeyState state) => UseSkill(state, _skillSlot1);
        private void UseSecondSkill(KeyState state) => UseSkill(state, _skillSlot2);
        private void UseThirdSkill(KeyState state) => UseSkill(state, _skillSlot3);
        private void UseFourthSkill(KeyState state) => UseSkill(state, _skillSlot4);

        /// <summary>
        /// The input channel outlives the player, so the listeners go with it.
        /// </summary>
        private void OnDestroy()
        {
            _playerInputChannel.OnUseFirstSkill.RemoveListener(UseFirstSkill);
            _playerInputChannel.OnUseSecondSkill.RemoveListener(UseSecondSkill);
            _playerInputChannel.OnUseThirdSkill.RemoveListener(UseThirdSkill);
            _playerInputChannel.OnUseFourthSkill.RemoveListener(UseFourthSkill);
        }

        private void Start()
        {
            // The zero-valued modifiers are added up front so that ApplyScaling always finds a
            // modifier on the stat to remove and replace.
            _physicalScalingBuff = new StatModifier(StatModifierType.Add, 0f);
            _playerAvatar.Stats.PhysicalPower.AddModifier(_physicalScalingBuff);
            _magicalScalingBuff = new StatModifier(StatModifierType.Add, 0f);
            _playerAvatar.Stats.AbilityPower.AddModifier(_magicalScalingBuff);
            
            // Invoke calls the method by name after the delay, and nothing is scheduled when the
            // loadout is empty.
            if (_startingLoadout.Count > 0)
                Invoke(nameof(UseStartingLoadout), 2f);
        }

        private void UseStartingLoadout() =>
            _startingLoadout.ForEach(Empower);

        private void LateUpdate() => TickCoolDowns();

        public bool CanLearn(TalentDefinition talent)
        {
            // An empty requirement list counts as satisfied. For example, AnyRequired {A, B} with
            // only B learned and AllRequired {C} with C learned passes, but it fails if C is
            // missing.
            var anyRequired = talent.AnyRequired.Count == 0 || talent.AnyRequired.Any(t => _talentDefinitions.Contains(t));
            var allRequired = talent.AllRequired.Count == 0 || talent.AllRequired.All(t => _talentDefinitions.Contains(t));
            return anyRequired && allRequired;
        }

        public void Empower(TalentDefinition talent)
        {
            // Instantiate returns the prefab's component, which is empowered with the avatar and
            // this definition. A talent learned twice is added twice and counts twice toward
            // CurrentLevel.
            Instantiate(talent.Prefab, _powersContainer).Empower(_playerAvatar, talent);
            _talentDefinitions.Add(talent);
            if (talent.IsActiveSkill)
            {
                _activeTalents.Add(talent);
                // If all four slots are full, the skill is still active but stays unslotted.
                PutInFirstFreeSlot(talent);
            }

            CurrentLevel.Value = _talentDefinitions.Count;
            _onTalentLearned.Raise(talent);
            ApplyScaling(talent);
        }

        private void ApplyScaling(TalentDefinition talent)
        {
            // Each positive scaling adds to the running total. A physical modifier of 0.2 and a
            // talent with PhysicalScaling 0.3 leave a single 0.5 modifier on PhysicalPower, while
            // zero or negative scaling leaves the stat untouched.
            if (UpdateScalingBuff(out StatModifier physicalScalingBuff, _physicalScalingBuff, talent.PhysicalScaling))
            {
                _playerAvatar.Stats.PhysicalPower.RemoveModifier(_physicalScalingBuff);
                _playerAvatar.Stats.PhysicalPower.AddModifier(physicalScalingBuff);
                _physicalScalingBuff = physicalScalingBuff;
            }
            if (UpdateScalingBuff(out StatModifier magicalScalingBuff, _magicalScalingBuff, talent.MagicalScaling))
            {
                _playerAvatar.Stats.AbilityPower.RemoveModifier(_magicalScalingBuff);
                _playerAvatar.Stats.AbilityPower.AddModifier(magicalScalingBuff); 
                _magicalScalingBuff = magicalScalingBuff;
            }
        }

        private bool UpdateScalingBuff(out StatModifier newBuff, StatModifier currentBuff, float scale)
        {
            // newBuff defaults to the current modifier, so the out value is still valid when false
            // is returned.
            newBuff = currentBuff;
            if (scale > 0f)
            {
                newBuff = new StatModifier(StatModifierType.Add, currentBuff.Value + scale);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Overwrites whatever the slot held, and the slot can be any of the four exposed SkillSlot
        /// values.
        /// </summary>
        public void EquipAbility(ObservableValue<TalentDefinition> skillSlot, TalentDefinition newSkill) => skillSlot.Value = newSkill;

        private void PutInFirstFreeSlot(TalentDefinition talent)
        {
            if (!_skillSlot1.IsSet)
            {
                _skillSlot1.Value = talent;
                return;
            }

            if (!_skillSlot2.IsSet)
            {
                _skillSlot2.Value = talent;
                return;
            }

            if (!_skillSlot3.IsSet)
            {
                _skillSlot3.Value = talent;
                return;
            }

            if (!_skillSlot4.IsSet)
            {
                _skillSlot4.Value = talent;
                return;
            }
        }

        private void UseSkill(KeyState state, ObservableValue<TalentDefinition> skillSlot)
        {
            // Releases are ignored, as are empty slots and skills whose cooldown is still running.
            if (state == KeyState.Released) return;
            if (!skillSlot.IsSet) return;
            if (skillSlot.Value.Cooldown.IsRunning) return;
            // Pressing the key of the pending skill again cancels it and raises OnAimCanceled,
            // whether or not the skill is aimed.
            if (skillSlot.Value == _currentlyCastedSpell)
            {
                _currentlyCastedSpell = null;
                OnAimCanceled.Invoke();
                return;
            }

            _currentlyCastedSpell = skillSlot.Value;
            // Aimed skills stop here without playing an animation. A tap raises
            // OnAimedSpellCasted, any other non-release state raises OnAimStarted, and
            // _currentlyCastedSpell stays set for a later CastSpell.
            if (skillSlot.Value.AimType != SkillAimType.None)
            {
                if(state == KeyState.Tap)
                    OnAimedSpellCasted.Invoke(skillSlot.Value);
                else
                    OnAimStarted.Invoke(skillSlot.Value);                
                return;
            }

            CastSpell();
        }

        public void CastSpell()
        {
            // Does nothing when no skill is pending, for example after a cancel or after
            // StartSpell has already used it.
            if (_currentlyCastedSpell == null) return;
            _playerAnimationController.CastSpell(_currentlyCastedSpell.SpellAnimation);
        }
        
        private void StartSpell()
        {
            // Runs on the animation controller's start-spell event, so the cooldown and skill use
            // fire at that point in the animation. Clearing the pending skill then lets the next
            // key press begin a new cast.
            if (_currentlyCastedSpell == null) return;
            _currentlyCastedSpell.TriggerCooldown();
            _currentlyCastedSpell.TriggerSkillUse();
            _currentlyCastedSpell = null;
        }
        
        private void StartSpellAudio()
        {
            // The audio is skipped if StartSpell has already cleared the pending skill, so it
            // sounds only when the audio callback comes first.
            if (_currentlyCastedSpell == null) return;
            FMODUnity.RuntimeManager.PlayOneShot(_currentlyCastedSpell.SpellAnimation.AudioEvent, this.transform.position);
        }

        private void TickCoolDowns() =>
            _activeTalents.ForEach(t =>
            {
                // Only active talents are ticked here, and only while their cooldown runs, so
                // passive talents' cooldowns never advance in this method.
                if (!t.Cooldown.IsRunning) return;
                t.Cooldown.Tick();
            });
    }
}
