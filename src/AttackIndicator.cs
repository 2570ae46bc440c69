/*
 * Shows an attack warning image that starts hidden. It appears in the preparing colour on Show,
 * switches to the performing colour on AttackPrepared and hides on Hide; both colours are
 * HDR-capable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NorraVan {
    public class AttackIndicator : MonoBehaviour {
        [SerializeField, ColorUsage(true, true)]
        private Color _preparingColor;
        
        [SerializeField, ColorUsage(true, true)]
        private Color _performingColor;
        
        [SerializeField]
        private Image _indicatorEffect;

        private void Awake() {
            _indicatorEffect.gameObject.SetActive(false);
        }

        public void Show() {
            _indicatorEffect.gameObject.SetActive(true);
            _indicatorEffect.color = _preparingColor;
        }

        public void AttackPrepared() {
            // Only changes the colour; it does not activate the image if Show was not called.
            _indicatorEffect.color = _performingColor;
        }

        public void Hide() {
            _indicatorEffect.gameObject.SetActive(false);
        }
    }
}
