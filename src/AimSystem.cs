/*
 * Routes talent aiming events to one of three aim modes and hands the result to the talents for
 * casting. Starting an aim cancels any current one. Area and direction aims also slow time, while
 * target aims confirm straight away. A confirm input or a smart-aim request fills AimData and then
 * calls CastSpell, so the cast can read AimData once it is set. The current aim is learned from
 * the modes' OnAim events rather than set when starting.
 */
using NorraVan.Game.Data;
using NorraVan.Game.Player;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace NorraVan {
    public class AimSystem : MonoBehaviour {
        [SerializeField]
        private AreaAim _areaAim;

        [SerializeField]
        private DirectionAim _directionAim;

        [SerializeField]
        private TargetAim _targetAim;
        
        [SerializeField]
        private PlayerInputChannel _playerInputChannel;
        
        [SerializeField]
        private PlayerAvatar _playerAvatar;

        /// <summary>
        /// Set by whichever mode last raised OnAim, which happens both when its aim starts and when
        /// it ends, so this can refer to an inactive aim.
        /// </summary>
        private Aim _currentAim;

        public AimData AimData { get; private set; }
        private PlayerTalents _talents => _playerAvatar.Talents;

        private void Start() {
            _talents.OnAimStarted.AddListener(StartAim);
            _talents.OnAimedSpellCasted.AddListener(UseSmartAim);
            _talents.OnAimCanceled.AddListener(CancelAim);
            
            _playerInputChannel.OnPerformConfirm.AddListener(UseTarget);

            _areaAim.OnAim.AddListener(SetCurrentAim);
            _directionAim.OnAim.AddListener(SetCurrentAim);
            _targetAim.OnAim.AddListener(SetCurrentAim);
        }

        // The input channel outlives this system, so the listener goes with it.
        private void OnDestroy() {
            _playerInputChannel.OnPerformConfirm.RemoveListener(UseTarget);
        }

        private void SetCurrentAim(Aim current) {
            _currentAim = current;
        }

        private void CancelAim() {
            // Only an active aim is cancelled, which hides its indicators; the time scale is
            // restored in every case.
            if (_currentAim && _currentAim.Active) {
                _currentAim.Cancel();
            }
            
            _currentAim = null;
            LeaveFocusMode();
        }

        private void UseSmartAim(TalentDefinition talent) {
            // Each mode's SmartAim gives the position without player input; an aim type outside
            // the three gives a default AimData, and the cast happens either way.
            AimData = talent.AimType switch {
                SkillAimType.Area => _areaAim.SmartAim(),
                SkillAimType.Direction => _directionAim.SmartAim(),
                SkillAimType.Target => _targetAim.SmartAim(),
                _ => new AimData()
            };
            
            _talents.CastSpell();
        }

        private void FocusMode() {
            // Slows time to 70% while aiming. Leaving sets exactly 1, so a time scale set
            // elsewhere is overwritten.
            Time.timeScale = 0.7f;
        }
        
        private void LeaveFocusMode() {
            Time.timeScale = 1f;
        }

        private void StartAim(TalentDefinition talent) {
            CancelAim();
            switch (talent.AimType) {
                case SkillAimType.Area:
                    FocusMode();
                    _areaAim.Aim(talent.Stats.Range, talent.Stats.Area);
                    break;

                case SkillAimType.Direction:
                    FocusMode();
                    _directionAim.Aim(talent.Stats.Range);
                    break;

                case SkillAimType.Target:
                    // Without a targeted unit the aim is dropped; this second CancelAim repeats
                    // the reset already done at the start.
                    if (null == _playerAvatar.TargetedUnit) {
                        CancelAim();
                        return;
                    }

                    _targetAim.Aim(_playerAvatar.TargetedUnit);
                    // Target aims confirm immediately, so the cast follows in this same call if
                    // the target aim became active and current.
                    UseTarget();
                    break;

                case SkillAimType.None:
                    break;


                // An enum value outside the four handled ones throws, after the previous aim has
                // already been cancelled.
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }
        
        private void UseTarget() {
            // Time is restored even when there is no active aim to confirm. An aim that has ended
            // stays current (OnAim fires on its end too), so only an active one is confirmed.
            LeaveFocusMode();
            if (_currentAim == null || !_currentAim.Active) {
                return;
            }
            AimData = _currentAim.GetAimData();
            _talents.CastSpell();
        }
    }
}
