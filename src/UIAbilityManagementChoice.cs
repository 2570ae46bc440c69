/*
 * Drives one talent tile, switching among three looks by state: free to pick at 40% opacity,
 * selected at full opacity, and disabled at 10% with an overlay. Each state has its own border
 * color. SetState ignores repeats and clears the overlay when leaving the disabled state.
 */
using NorraVan.Game.Data;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace NorraVan
{
    public class UIAbilityManagementChoice : MonoBehaviour
    {
        /// <summary>
        /// _state starts at the enum's zero value, so a first SetState with that value returns
        /// early and leaves the prefab's look unchanged.
        /// </summary>
        private AbilityChoiceState _state;
        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private Image _skillIcon;
        [SerializeField] private Image _border;
        [SerializeField] private GameObject _disabledOverlay;

        [SerializeField] private Color32 _disabledColor;
        [SerializeField] private Color32 _pickedColor;
        [SerializeField] private Color32 _freeToPickColor;
        
        private TalentDefinition _talent;
        
        public AbilityChoiceState State => _state;
        public TalentDefinition Talent => _talent;

        public void SetTalent(TalentDefinition talent)
        {
            _talent = talent;
            _skillIcon.sprite = talent.Icon;
        }

        public void SetState(AbilityChoiceState state)
        {
            if (_state == state)
                return;

            // Only the disabled look adds the overlay, so it has to be turned off here before
            // another look is applied.
            if (_state == AbilityChoiceState.Disabled)
            {
                _disabledOverlay.SetActive(false);
            }
            
            _state = state;

            switch (_state)
            {
                case AbilityChoiceState.FreeToPick:
                    SetFreeToPick();
                    break;
                case AbilityChoiceState.Selected:
                    SetSelected();
                    break;
                case AbilityChoiceState.Disabled:
                    SetDisabled();
                    break;
            }
        }

        private void SetFreeToPick()
        {
            _canvasGroup.alpha = .4f;
            _border.color = _freeToPickColor;
        }

        private void SetSelected()
        {
            _canvasGroup.alpha = 1f;
            _border.color = _pickedColor;
        }
        
        private void SetDisabled()
        {
            _canvasGroup.alpha = 0.1f;
            _disabledOverlay.SetActive(true);
            _border.color = _disabledColor;
        }
    }
}
