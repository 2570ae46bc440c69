/*
 * Hides the canvas group on Awake; Visibility then sets its alpha clamped to 0..1, so 1.5 becomes
 * 1.
 */
using UnityEngine;

namespace NorraVan.Game.UI.Common
{
    public class GameUI : MonoBehaviour
    {
        [SerializeField] private CanvasGroup _visibility;

        private void Awake()
        {
            _visibility.alpha = 0f;
        }

        public void Visibility(float alpha)
        {
            _visibility.alpha = Mathf.Clamp(alpha, 0f, 1f);
        }
    }
}
