/*
 * Shows this unit's selection marker and plays the select or deselect effect when the targeted
 * unit changes or the target is lost.
 */
using UnityEngine;

namespace NorraVan.Game.AI.Systems
{
    public class SelectionSystem : UnitSystem
    {
        public bool IsSelected{ get; private set; }

        [SerializeField] private UnityEngine.VFX.VisualEffect _onSelect;
        [SerializeField] private GameObject _selected;
        [SerializeField] private UnityEngine.VFX.VisualEffect _onDeselect;

        public override void Initialize()
        {
            _selected.SetActive(false);
        }

        /// <summary>
        /// A selected unit is deselected when another unit is targeted, and an unselected unit is
        /// selected when it is the target. Any other case does nothing, so repeated calls do not
        /// replay the effects.
        /// </summary>
        public void HandleSelection(Unit targetedUnit)
        {
            if (IsSelected && _unit != targetedUnit)
            {
                Deselected();
                return;
            }
        
            if (!IsSelected && _unit == targetedUnit)
            {
                Selected();
            }
        }

        /// <summary>
        /// Only a selected unit reacts, so the deselect effect is not played twice.
        /// </summary>
        public void HandleTargetLost()
        {
            if (!IsSelected) return;
            Deselected();
        }
    
        private void Selected()
        {
            _onSelect.SendEvent("Click");
            _selected.SetActive(true);
            IsSelected = true;
        }

        private void Deselected()
        {
            _onDeselect.SendEvent("Deselect");
            _selected.SetActive(false);
            IsSelected = false;
        }
    }
}
