/*
 * Drives the open and close sequence shared by popups, with T as the data passed on open.
 * OpenPopup stores the data, calls PreparePopup, starts the backdrop fade-in and activates the
 * object. ShowPopup runs later, when the manager reports that the dim animation has finished.
 * ClosePopup calls HidePopup, fades the backdrop out, raises OnPopupClosed and deactivates the
 * object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace NorraVan.Game.UI.Popup
{
    public abstract class UIPopupBase<T> : MonoBehaviour
    {
        public UnityEvent OnPopupClosed = new();

        protected UIPopupManager _popupManager = null;
        protected T _popupData;

        #region abstract_methods
        protected abstract void SetupPopup();
        protected abstract void PreparePopup();
        protected abstract void ShowPopup();
        protected abstract void HidePopup();
        #endregion

        private void Start()
        {
            _popupManager = Utils.Singleton<UIPopupManager>.Instance;
            // Every popup subscribes, so each one's ShowPopup runs whenever any backdrop fade-in
            // finishes.
            _popupManager.OnDimAnimationEnd.AddListener(ShowPopup);

            SetupPopup();
        }

        public void OpenPopup(T value)
        {
            // Start has not run yet on a popup whose object was never active, so the manager is
            // fetched here as well.
            _popupManager = Utils.Singleton<UIPopupManager>.Instance;

            _popupData = value;
            PreparePopup();
            ShowBackdrop();
            gameObject.SetActive(true);
        }

        protected void ClosePopup()
        {
            HidePopup();
            HideBackdrop();
            OnPopupClosed.Invoke();
            gameObject.SetActive(false);
        }

        private void ShowBackdrop()
        {
            _popupManager.BackdropFadeIn();
        }

        protected void HideBackdrop()
        {
            _popupManager.BackdropFadeOut();
        }
    }
}
