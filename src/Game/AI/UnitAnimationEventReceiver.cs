using NorraVan.Game.Data;
using NorraVan.Game.Managers;
using NorraVan.Game.Utils;
using UnityEngine;

namespace NorraVan.Game.AI
{
    /// <summary>
    /// Sits on the unit's model and receives its clips' animation events by name, passing them on
    /// to the unit: attack stages, the basic attack's hit, the special ability's moment and the
    /// body fall sound.
    /// </summary>
    public class UnitAnimationEventReceiver : MonoBehaviour
    {
        [SerializeField]
        private Unit _unit;

        private SpecialAbility _lastSpecialAbility;

        private void Awake()
        {
            // TriggerSpecialAbility carries no argument, so the ability last used is remembered.
            _unit.CombatSystem.OnSpecialAttackUsed.AddListener(a => _lastSpecialAbility = a);
        }

        public void AttackStarted()
        {
            _unit.OnAttackStarted.Invoke();
        }

        public void AttackPrepared()
        {
            _unit.OnAttackPrepared.Invoke();
        }

        public void AttackPerformed()
        {
            _unit.OnAttackPerformed.Invoke();
        }

        /// <summary>
        /// The basic attack's hit; the attack is over once it has landed.
        /// </summary>
        public void DealDamage()
        {
            _unit.AnimationSystem.OnDealDamage.Invoke();
            _unit.OnAttackFinished.Invoke();
        }

        public void TriggerSpecialAbility()
        {
            if (_lastSpecialAbility != null)
            {
                _unit.CombatSystem.OnSpecialAttackEvent.Invoke(_lastSpecialAbility);
            }
        }

        public void BodyFall()
        {
            Singleton<AudioManager>.Instance.PlayBodyFall(_unit);
        }
    }
}
