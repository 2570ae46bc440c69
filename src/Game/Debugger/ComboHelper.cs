/*
 * Debug display for the combo system. Every frame, Update refreshes four text fields with the
 * combat state, the delta value, and the attack and combo windows of the current attack. Outside
 * combat each field shows a neutral colour and fixed placeholder text. In combat the window fields
 * turn positive or negative depending on whether the combo system reports it can deal damage or is
 * inside the combo window.
 */
using NorraVan.Game.Player;
using UnityEngine;
using UnityEngine.UI;

namespace NorraVan.Game.Debugger
{
    public class ComboHelper : MonoBehaviour
    {
        [SerializeField] private Color32 _negative, _positive, _neutral;
        [SerializeField] private Image _image;
        [SerializeField] private TMPro.TMP_Text _inCombat, _delta, _atkRng, _cmbRng;
        [SerializeField] private ComboSystem _comboSystem;


        private void Start() { }

        private void Update() {
            InCombatBlock();
            DeltaBlock();
            AttackRangeBlock();
            ComboRangeBlock();
        }

        private void InCombatBlock() {
            if (SetNeutralBlock(_inCombat, "In Combat")) {
                return;
            }

            _inCombat.text = $"In Combat {_comboSystem.CurrentAttack.name}";
            _inCombat.color = _positive;
        }

        private void DeltaBlock() {
            if (SetNeutralBlock(_delta, "0.0")) {
                return;
            }

            _delta.color = _positive;
            // Shows one decimal place, so a delta of 0.46 reads "0.5".
            _delta.text = _comboSystem.Delta.ToString("0.0");
        }

        private void AttackRangeBlock() {
            if (SetNeutralBlock(_atkRng, "Atk Rng: -")) {
                return;
            }

            _atkRng.color = _comboSystem.CanDamage ? _positive : _negative;
            // Prints the x and y of the attack's damage window; for example, (0.2, 0.6) reads "Atk
            // Rng: 0.2:0.6".
            _atkRng.text =
                $"Atk Rng: {_comboSystem.CurrentAttack.DamageWindow.x:0.0}:{_comboSystem.CurrentAttack.DamageWindow.y:0.0}";
        }

        private void ComboRangeBlock() {
            if (SetNeutralBlock(_cmbRng, "Cmb Rng: -")) {
                return;
            }

            _cmbRng.color = _comboSystem.InComboWindow ? _positive : _negative;
            _cmbRng.text =
                $"Cmb Rng: {_comboSystem.CurrentAttack.ComboWindow.x:0.0}:{_comboSystem.CurrentAttack.ComboWindow.y:0.0}";
        }

        /// <summary>
        /// When not in combat, writes the neutral colour and placeholder text and returns true,
        /// which tells each caller to stop there. During combat it returns false without touching
        /// the field.
        /// </summary>
        private bool SetNeutralBlock(TMPro.TMP_Text block, string text) {
            if (_comboSystem.InCombat) {
                return false;
            }

            block.color = _neutral;
            block.text = text;
            return true;
        }
    }
}
