/*
 * Drives one row of talent choices bound to a shared skill slot. SetTalents builds a choice tile
 * for each acquired talent, and SetCursor moves the highlight and records SelectedTalent.
 * Equipping or clearing the slot re-marks the tiles, and the equipped icon follows the slot
 * through its change event. The tile holding the equipped talent is disabled and keeps that look
 * under the cursor. AssignSkillSlot has to run before the other methods, since they all read
 * _skillSlot.
 */
using System.Collections.Generic;
using Code.Utils;
using ExternPropertyAttributes;
using NorraVan.Game.Data;
using NorraVan.Game.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace NorraVan
{
    public class UIAbilityManagementRow : MonoBehaviour
    {
        [SerializeField, Required] private Transform _choiceContainer;
        [SerializeField, Required] private UIAbilityManagementChoice _choicePrefab;
        [SerializeField, Required] private Image _equippedSkillIcon;
        [SerializeField, Required] private Image _activeRowBackground;
        
        private readonly List<UIAbilityManagementChoice> _choices = new();
        
        private ObservableValue<TalentDefinition> _skillSlot;

        public bool ActiveRow { get; private set; }
        public TalentDefinition SelectedTalent { get; private set; }
        public TalentDefinition CurrentTalent => _skillSlot.Value;
        public bool IsSelectedSameTalent => SelectedTalent == _skillSlot.Value;

        public void EquipTalent(TalentDefinition talent)
        {
            _skillSlot.Value = talent;
            RefreshChoiceStates();
        }

        public void UnsetTalent()
        {
            _skillSlot.Value = null;
            RefreshChoiceStates();
        }

        private void RefreshChoiceStates()
        {
            _choices.ForEach(c =>
            {
                // Resetting every other tile to FreeToPick also drops any Selected highlight until
                // SetCursor runs again. After UnsetTalent, a tile matches only if its talent is
                // null.
                if (c.Talent == _skillSlot.Value)
                {
                    c.SetState(AbilityChoiceState.Disabled);
                    return;
                }
                
                c.SetState(AbilityChoiceState.FreeToPick);
            });
        }

        public void AssignSkillSlot(ObservableValue<TalentDefinition> skillSlot)
        {
            _skillSlot = skillSlot;
            _equippedSkillIcon.enabled = _skillSlot.IsSet;
            if (_skillSlot.IsSet)
            {
                _equippedSkillIcon.sprite = skillSlot.Value.Icon;
            }
            
            // Each call adds another listener to the slot's change event.
            _skillSlot.OnValueChanged.AddListener(UpdateSlot);
        }

        private void UpdateSlot(TalentDefinition talent)
        {
            _equippedSkillIcon.enabled = _skillSlot.IsSet;
            if (_skillSlot.IsSet)
            {
                _equippedSkillIcon.sprite = talent.Icon;
            }
        }

        public void SetTalents(List<TalentDefinition> acquiredTalents)
        {
            _choices.Clear();
            _choiceContainer.Clear();
            
            acquiredTalents.ForEach(t =>
            {
                var choice = Instantiate(_choicePrefab, _choiceContainer);
                choice.SetTalent(t);
                // Tiles other than the equipped one keep their prefab look until SetCursor or a
                // refresh sets their state.
                if (_skillSlot.IsSet && t == _skillSlot.Value)
                {
                    choice.SetState(AbilityChoiceState.Disabled);
                }
                _choices.Add(choice);
            });
        }

        public void SetCursor(bool activeRow, int choice)
        {
            _activeRowBackground.enabled = activeRow;
            ActiveRow = activeRow;
            var index = 0;
            _choices.ForEach(c =>
            {
                if (c.State != AbilityChoiceState.Disabled)
                {
                    // The index counts disabled tiles too, so choice addresses the full list. With
                    // tiles A, B, C and B equipped, SetCursor(true, 1) leaves B disabled yet sets
                    // SelectedTalent to B, which makes IsSelectedSameTalent true.
                    c.SetState(index == choice & activeRow ? AbilityChoiceState.Selected : AbilityChoiceState.FreeToPick);
                }

                // When the row is inactive or choice is out of range, SelectedTalent keeps its
                // earlier value.
                if (index == choice & activeRow)
                {
                    SelectedTalent = c.Talent;
                }
                index++;
            });
        }
    }
}
