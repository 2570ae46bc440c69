/*
 * Base for notifications that fade a canvas group in, hold it, then fade it out. It uses DOTween
 * fades timed by three inspector values between 0 and 3 seconds.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace NorraVan.Game.UI.Notification
{
    public class UINotification : MonoBehaviour
    {
        [SerializeField, Range(0f, 3f)]
        private float _fadeInTime = 1;
        [SerializeField, Range(0f, 3f)]
        private float _keepTime = 1;
        [SerializeField, Range(0f, 3f)]
        private float _fadeOutTime = 0.5f;

        protected void FadeInNotification(CanvasGroup canvasGroup)
        {
            canvasGroup
                    .DOFade(1, _fadeInTime)
                    .SetEase(Ease.InSine)
                    .OnComplete(() =>
                    {
                        // Hold step: with a positive keep time, a coroutine on this component
                        // waits that many seconds first; with zero, the fade-out starts as soon as
                        // the fade-in ends.
                        if (_keepTime > 0)
                        {
                            StartCoroutine(FadeOutNotification(canvasGroup, _keepTime));
                        }
                        else
                        {
                            FadeOutNotification(canvasGroup);
                        }
                    });
        }

        protected IEnumerator FadeOutNotification(CanvasGroup canvasGroup, float delayTime)
        {
            yield return new WaitForSeconds(delayTime);
            FadeOutNotification(canvasGroup);
        }

        protected void FadeOutNotification(CanvasGroup canvasGroup)
        {
            // Fades alpha to 0 over _fadeOutTime; the group's object is left active.
            canvasGroup
                .DOFade(0, _fadeOutTime);
        }
    }
}
