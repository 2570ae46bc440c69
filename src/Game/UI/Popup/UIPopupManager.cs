/*
 * Owns the dimmed backdrop behind popups and switches player input between gameplay and UI.
 * Opening a popup sets the input context to UI and calls the popup's OpenPopup, which fades the
 * backdrop in. When that tween ends, OnDimAnimationEnd tells popups to show their contents.
 * Closing fades the backdrop out, and only when that tween completes are the content and backdrop
 * hidden and input set back to Player. One tween field holds whichever fade is current.
 */
using DG.Tweening;
using NorraVan.Game.AI;
using NorraVan.Game.Data;
using NorraVan.Game.Level.Interactable;
using NorraVan.Game.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace NorraVan.Game.UI.Popup
{
    public class UIPopupManager : Singleton<UIPopupManager>
    {
        [SerializeField]
        private GameObject _popupContent = null;
        [SerializeField]
        private CanvasGroup _dimmedScreen = null;
        [SerializeField]
        private float _fadeTime = 1f;

        [SerializeField]
        private UIPowerSelectionPopup _powerSelectionPopup = null;
        [SerializeField]
        private UIActiveAbilityManagementPopup _abilityManagementPopup = null;

        [SerializeField]
        private PlayerInputChannel _playerInputChannel = null;
        [SerializeField]
        private WorldState _worldState = null;
        
        public UnityEvent OnDimAnimationEnd = new();

        private Tween _backdropFade;

        #region dimmed_backdrop

        public void BackdropFadeIn()
        {
            // Alpha starts at 0 so each open fades the full way, even if a fade-out was partway
            // through.
            _dimmedScreen.alpha = 0;
            _dimmedScreen.gameObject.SetActive(true);
            _popupContent.SetActive(true);
            // A fade still running is dropped, so a late fade-out cannot close this popup.
            _backdropFade?.Kill();
            _backdropFade = _dimmedScreen
                .DOFade(1f, _fadeTime)
                .OnComplete(() => OnDimAnimationEnd.Invoke());
        }

        public void BackdropFadeOut()
        {
            _dimmedScreen.alpha = 1;
            // Killing a running fade-in here keeps OnDimAnimationEnd from firing after the popup
            // has closed.
            _backdropFade?.Kill();
            _backdropFade = _dimmedScreen
                .DOFade(0f, _fadeTime)
                .OnComplete(DisableBackdrop);
        }

        private void DisableBackdrop()
        {
            _popupContent.SetActive(false);
            _dimmedScreen.gameObject.SetActive(false);
            ExitUIControlContext();
        }

        #endregion

        #region pop_ups

        public void ShowPowerUpSelection(PowerUp powerUp)
        {
            EnterUIControlContext();
            _powerSelectionPopup.OpenPopup(powerUp);
        }

        public void ShowAbilityManagement()
        {
            // With no active talents there is nothing to arrange, and the popup's column limit
            // would be -1.
            if (_worldState.PlayerAvatar.Talents.ActiveTalents.Count == 0) return;
            EnterUIControlContext();
            _abilityManagementPopup.OpenPopup(true);
        }

        #endregion

        private void Start()
        {
            _powerSelectionPopup.OnPopupClosed.AddListener(BackdropFadeOut);
            _abilityManagementPopup.OnPopupClosed.AddListener(BackdropFadeOut);
        }

        private void EnterUIControlContext()
        {
            _playerInputChannel.SetContext(PlayerInputChannel.InputContext.UI);
        }

        private void ExitUIControlContext()
        {
            _playerInputChannel.SetContext(PlayerInputChannel.InputContext.Player);
        }
    }
}
