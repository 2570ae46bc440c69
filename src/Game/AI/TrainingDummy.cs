/*
 * Keeps a training target going by reapplying a heal effect and a protection effect to its unit on
 * repeating timers. It also plays the hit animation whenever the unit's stats report a received
 * hit.
 */
using System;
using NorraVan.Game.Combat.Effects.Heal;
using NorraVan.Game.Combat.Effects.Protected;
using NorraVan.Game.Data;
using NorraVan.Game.Stats;
using UnityEngine;
using UnityEngine.Events;

namespace NorraVan.Game.AI
{
    public class TrainingDummy : MonoBehaviour
    {
        [SerializeField]
        private HealEffectDefinition _healEffectDefinition;

        [Range(0, 10)]
        [SerializeField]
        private float _healInterval = 3;

        [SerializeField]
        private ProtectedEffectDefinition _protectedEffectDefinition;

        [Range(0, 10)]
        [SerializeField]
        private float _armorInterval = 10;


        [SerializeField]
        private Unit _unit;

        private void Start()
        {
            // An interval of zero disables that timer, and the inspector range caps it at 10
            // seconds.
            if (_healInterval > 0)
            {
                // InvokeRepeating finds the method by name, so renaming Heal or ArmorUp stops its
                // timer from working; with an interval of 3, the first heal comes at 3 seconds and
                // then every 3 seconds.
                InvokeRepeating("Heal", _healInterval, _healInterval);
            }

            if (_armorInterval > 0)
            {
                InvokeRepeating("ArmorUp", _armorInterval, _armorInterval);
            }

            _unit.Stats.OnReceivedHit.AddListener(PlayKnockBack);
        }

        private void ArmorUp()
        {
            // Both effects are applied through the unit's own effects system onto its own stats.
            _unit.EffectsSystem.Apply(_protectedEffectDefinition, _unit.Stats);
        }

        private void Heal()
        {
            _unit.EffectsSystem.Apply(_healEffectDefinition, _unit.Stats);
        }

        private void PlayKnockBack()
        {
            _unit.AnimationSystem.PlayHit();
        }
    }
}
