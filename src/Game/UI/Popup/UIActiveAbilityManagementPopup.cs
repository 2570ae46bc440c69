/*
 * Lets the player rearrange which active talents sit in the four skill slots. The rows form a
 * grid: cursor Y picks the slot row (0 to 3) and X picks a column among the player's active
 * talents. SetupPopup wires the shared UI input and binds each row to its slot once. ShowPopup,
 * which runs after the backdrop dims, reloads the talent list and resets the cursor to row 0,
 * column 0. Selecting moves the highlighted talent into the active row and swaps it with any other
 * slot that already held it.
 */
using System.Collections.Generic;
using FMODUnity;
using NorraVan.Game.AI;
using NorraVan.Game.Data;
using UnityEngine;
using UnityEngine.UI;

namespace NorraVan.Game.UI.Popup
{
    public class UIActiveAbilityManagementPopup : UIPopupBase<bool>
    {
        [SerializeField]
        private UIAbilityManagementRow _skill1 = null;
        [SerializeField]
        private UIAbilityManagementRow _skill2 = null;
        [SerializeField]
        private UIAbilityManagementRow _skill3 = null;
        [SerializeField]
        private UIAbilityManagementRow _skill4 = null;

        [SerializeField]
        private WorldState _worldState = null;
        [SerializeField]
        private UIInputChannel _uiInputChannel = null;

        [SerializeField]
        private EventReference _optionChanged;
        [SerializeField]
        private EventReference _abilitySwapped;

        private Vector2 _cursor = new(0, 0);
        private Vector2 _cursorConstraints = new(0, 0);
        private List<UIAbilityManagementRow> _rows = new();

        /// <summary>
        /// Read fresh on each access; the manager does not open this popup when the list is empty.
        /// </summary>
        private List<TalentDefinition> ActiveTalents => _worldState.PlayerAvatar.Talents.ActiveTalents;

        protected override void SetupPopup()
        {
            _uiInputChannel.OnMove.AddListener(MoveCursor);
            _uiInputChannel.OnSelect.AddListener(OnSelect);
            _uiInputChannel.OnCancel.AddListener(OnCancel);

            _skill1.AssignSkillSlot(_worldState.PlayerAvatar.Talents.SkillSlot1);
            _skill2.AssignSkillSlot(_worldState.PlayerAvatar.Talents.SkillSlot2);
            _skill3.AssignSkillSlot(_worldState.PlayerAvatar.Talents.SkillSlot3);
            _skill4.AssignSkillSlot(_worldState.PlayerAvatar.Talents.SkillSlot4);

            _rows.Add(_skill1);
            _rows.Add(_skill2);
            _rows.Add(_skill3);
            _rows.Add(_skill4);
        }

        private void MoveCursor(Vector2 dir)
        {
            // The input channel is shared, so events that arrive while this popup is hidden are
            // ignored.
            if (!gameObject.activeSelf) return;

            var previousCursor = _cursor;

            _cursor.x += dir.x;
            // Y is subtracted, so positive vertical input moves toward row 0.
            _cursor.y -= dir.y;

            // Both axes wrap. With 3 active talents X runs 0..2, and moving right from 2 goes to
            // 0; moving up from row 0 goes to row 3.
            if (_cursor.x > _cursorConstraints.x)
            {
                _cursor.x = 0;
            }
            if (_cursor.x < 0)
            {
                _cursor.x = _cursorConstraints.x;
            }

            if (_cursor.y > _cursorConstraints.y)
            {
                _cursor.y = 0;
            }
            if (_cursor.y < 0)
            {
                _cursor.y = _cursorConstraints.y;
            }

            if (previousCursor != _cursor)
            {
                _skill1.SetCursor(_cursor.y == 0, (int)_cursor.x);
                _skill2.SetCursor(_cursor.y == 1, (int)_cursor.x);
                _skill3.SetCursor(_cursor.y == 2, (int)_cursor.x);
                _skill4.SetCursor(_cursor.y == 3, (int)_cursor.x);
                RuntimeManager.PlayOneShot(_optionChanged, _worldState.PlayerAvatar.Position);
            }
        }

        private void OnSelect()
        {
            if (!gameObject.activeSelf) return;

            // Exactly one row reports ActiveRow, as ShowPopup highlights the first one.
            var activeRow = _rows.Find(r => r.ActiveRow);

            // Choosing the talent the slot already holds changes nothing.
            if (activeRow.IsSelectedSameTalent) return;

            // Example: slot 1 holds A, slot 2 holds B, and B is chosen on slot 1's row; slot 2
            // gets A and slot 1 gets B. If no other slot held the chosen talent, the active row's
            // old talent is unset before the new one is equipped.
            var slotWithSelectedTalent = _rows.Find(r => !r.ActiveRow && r.CurrentTalent == activeRow.SelectedTalent);

            if (null != slotWithSelectedTalent)
            {
                slotWithSelectedTalent.EquipTalent(activeRow.CurrentTalent);
            }
            else
            {
                activeRow.UnsetTalent();
            }

            activeRow.EquipTalent(activeRow.SelectedTalent);
            RuntimeManager.PlayOneShot(_abilitySwapped, _worldState.PlayerAvatar.Position);
        }

        protected override void PreparePopup()
        {

        }

        protected override void ShowPopup()
        {
            _cursor = new(0, 0);
            // The X limit is the last talent index and the Y limit is the last of the four rows.
            _cursorConstraints = new(ActiveTalents.Count - 1, 3);

            _skill1.SetTalents(ActiveTalents);
            _skill2.SetTalents(ActiveTalents);
            _skill3.SetTalents(ActiveTalents);
            _skill4.SetTalents(ActiveTalents);
            _rows.ForEach(r => r.SetCursor(r == _skill1, 0));
        }

        protected override void HidePopup()
        {
            
        }

        private void OnCancel()
        {
            if (!gameObject.activeSelf) return;

            ClosePopup();
        }
    }
}
