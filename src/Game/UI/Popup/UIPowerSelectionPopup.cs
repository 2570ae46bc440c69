/*
 * Offers up to three talent cards from a power-up and grants the one the player picks.
 * PreparePopup fills the cards from the power-up and limits the cursor to the cards left active.
 * ShowPopup, which runs after the backdrop dims, highlights the current card. A select press calls
 * Select on the highlighted card. The cards' OnSelected events are routed to SelectPlayerPower,
 * which empowers the player's talents and closes the popup. Closing then asks the power-up to
 * destroy itself.
 */
using System.Collections.Generic;
using FMODUnity;
using NorraVan.Game.AI;
using NorraVan.Game.Data;
using NorraVan.Game.Level.Interactable;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace NorraVan.Game.UI.Popup
{
    public class UIPowerSelectionPopup : UIPopupBase<PowerUp>
    {
        [SerializeField]
        private WorldState _worldState = null;
        [SerializeField]
        private UIInputChannel _uiInputChannel = null;

        [SerializeField]
        private PowerSelectionCardUI _card1 = null;
        [SerializeField]
        private PowerSelectionCardUI _card2 = null;
        [SerializeField]
        private PowerSelectionCardUI _card3 = null;

        [SerializeField]
        private EventReference _optionChanged;
        [SerializeField]
        private EventReference _powerSelected;

        private Vector2 _cursor = new(0, 0);
        /// <summary>
        /// x is fixed to 0 and y ranges over the shown cards, 0..2, set on each open.
        /// </summary>
        private Vector2 _cursorConstraints = new(0, 2);
        private List<PowerSelectionCardUI> _cards = new();

        protected override void PreparePopup()
        {
            _cursor = new(0, 0);

            _card1.Create(_popupData.Talent1);
            _card2.Create(_popupData.Talent2);
            _card3.Create(_popupData.Talent3);
            // The limit follows the last active card: with card 3 hidden and card 2 shown it is 1,
            // so moving down from row 1 wraps to row 0.
            _cursorConstraints.y = _card3.gameObject.activeSelf ? 2 : _card2.gameObject.activeSelf ? 1 : 0;
        }

        protected override void SetupPopup()
        {
            _uiInputChannel.OnMove.AddListener(MoveCursor);
            _uiInputChannel.OnSelect.AddListener(OnSelect);

            _card1.OnSelected.AddListener(SelectPlayerPower);
            _card2.OnSelected.AddListener(SelectPlayerPower);
            _card3.OnSelected.AddListener(SelectPlayerPower);

            _cards.Add(_card1);
            _cards.Add(_card2);
            _cards.Add(_card3);
        }

        private void MoveCursor(Vector2 dir)
        {
            if (!gameObject.activeSelf) return;

            var previousCursor = _cursor;

            // The X limit is 0, so horizontal input always wraps back to 0 and never changes the
            // cursor.
            _cursor.x += dir.x;
            _cursor.y -= dir.y;

            if(_cursor.x > _cursorConstraints.x)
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

            // The sound and re-highlight happen only when the cursor actually moved; for example,
            // they do not happen when a single card is shown.
            if(previousCursor != _cursor)
            {
                RuntimeManager.PlayOneShot(_optionChanged, _worldState.PlayerAvatar.Position);
                HighlightSelection();
            }
        }

        protected override void ShowPopup()
        {
            HighlightSelection();
        }

        private void OnSelect()
        {
            if (!gameObject.activeSelf) return;

            // No card is highlighted before ShowPopup on the first open, and then nothing is
            // selected.
            var selectedCard = _cards.Find(r => r.ActiveRow);
            if (selectedCard == null) return;
            selectedCard.Select();
            RuntimeManager.PlayOneShot(_powerSelected, _worldState.PlayerAvatar.Position);
        }

        private void HighlightSelection()
        {
            _card1.SetCursor(_cursor.y == 0);
            _card2.SetCursor(_cursor.y == 1);
            _card3.SetCursor(_cursor.y == 2);
        }

        protected override void HidePopup()
        {
            // Runs inside ClosePopup, which this popup calls only from SelectPlayerPower; no
            // cancel input is subscribed here.
            _popupData.DestroyWhenSelected();
        }

        private void SelectPlayerPower(TalentDefinition talentDefinition)
        {
            // Empowering happens before ClosePopup, so the talent is granted before the backdrop
            // fades and input returns to the player.
            _worldState.PlayerAvatar.Talents.Empower(talentDefinition);
            ClosePopup();
        }
    }
}
