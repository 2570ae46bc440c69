/*
 * Ground marker that fills a target indicator over time to warn of incoming danger. Configure must
 * run before Show: it sets the radius and fill time and, when there is an owner, links the
 * fill-finished event to the owner's combat system and ties the marker's lifetime to the owner's
 * death. When filling ends, the owner is notified, and the settings may then hide the marker and
 * destroy it a second later.
 */
using NorraVan.Game.AI;
using NorraVan.Game.Level.Interactable;
using UnityEngine;
using UnityEngine.Events;
using WalldoffStudios.Indicators;

namespace NorraVan.Game.Indicator
{
    public class DangerIndicator : MonoBehaviour
    {
        [SerializeField] private TargetIndicator _areaIndicator;
        [SerializeField] private IndicatorSettings _areaIndicatorSettings;

        private AreaDangerIndicatorSettings _settings;
        
        /// <summary>
        /// Forwards the target indicator's own event rather than holding one, so listeners added
        /// here attach to that indicator.
        /// </summary>
        public UnityEvent OnDangerIndicatorDone => _areaIndicator.OnFillEnded;
        public bool IsDone => _areaIndicator.IsFillingDone;

        public void Show()
        {
            _areaIndicator.ToggleAim(true);
            _areaIndicator.AnimateFillAmount();
        }
        public void Configure(AreaDangerIndicatorSettings areaIndicatorSettings)
        {
            _settings = areaIndicatorSettings;
            _areaIndicatorSettings.SetRadialSize(_settings.Size);
            _areaIndicatorSettings.SetFillTime(_settings.Time);
            
            
            // Without an owner, nothing is notified when the fill ends, and the marker is not
            // removed by this class.
            if (_settings.Owner)
            {
                OnDangerIndicatorDone.AddListener(InvokeOnDangerIndicatorDone);
                _settings.Owner.Stats.OnDeath.AddListener(Dispose);
            }
        }

        private void InvokeOnDangerIndicatorDone()
        {
            _settings.Owner.CombatSystem.OnDangerIndicatorFinished.Invoke();
            
            if (_settings.DestroyOnEnd)
            {
                // Hides the marker at once and leaves one second before the object is actually
                // destroyed.
                gameObject.SetActive(false);
                Destroy(gameObject, 1f);
            }
        }

        public void Dispose()
        {
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            if (_settings.Owner)
            {
                _settings.Owner.Stats.OnDeath.RemoveListener(Dispose);
            }
        }
    }
}
