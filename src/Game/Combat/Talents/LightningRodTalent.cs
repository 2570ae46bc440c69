/*
 * When Call Lightning is used or the player lands a critical hit, schedules one staggered strike
 * on each living unit that carries the conduit effect. The strikes go through the
 * CallLightningTalent found among the player's powers, scaled by Effectiveness. The shockwave list
 * of that talent is empty outside its Use, so each strike damages only its own unit.
 */
using System;
using System.Collections;
using System.Linq;
using Sirenix.Utilities;
using NorraVan.Game.AI;
using NorraVan.Game.Combat.Effects;
using NorraVan.Game.Combat.Effects.Conduit;
using NorraVan.Game.Helpers;
using UnityEngine;

namespace NorraVan.Game.Combat.Talents
{
    public class LightningRodTalent : Talent
    {
        private CallLightningTalent _callLightning;

        [SerializeField]
        private ConduitEffectDefinition _conduitEffect;

        [SerializeField]
        private WorldState _worldState;

        [SerializeField]
        private NorraVan.Game.Data.AbilityStats _abilityStats;

        private float _effectiveness = 1f;

        protected override void InitPower()
        {
            _effectiveness = _abilityStats.Get("Effectiveness");

            // A CallLightningTalent must already be under PowersContainer when InitPower runs.
            _callLightning = _player.Talents.PowersContainer.GetComponentInChildren<CallLightningTalent>();
            // OnUse passes no arguments, so the parameterless overload handles it.
            _callLightning.OnUse.AddListener(CreateLightningStrikesOnConduitUnits);
            _player.Stats.OnCriticalHitDealt.AddListener(CreateLightningStrikesOnConduitUnits);
        }

        private void CreateLightningStrikesOnConduitUnits(NorraVan.Game.Stats.UnitStats unit)
        {
            CreateLightningStrikesOnConduitUnits();
        }

        private void CreateLightningStrikesOnConduitUnits(Vector3 position)
        {
            CreateLightningStrikesOnConduitUnits();
        }

        private void CreateLightningStrikesOnConduitUnits()
        {
            // The first strike waits 0.1, and each further one adds a random 0.1 to 0.3. With
            // three units and added steps of 0.2 and 0.15, the strikes land at 0.1, 0.3 and 0.45.
            var delay = 0.1f;
            _worldState.Units
                .Where(u => !u.IsDead && u.EffectsSystem.Has(_conduitEffect))
                .ForEach(u =>
                {
                    StartCoroutine(CreateLightningStrikeForTarget(u, delay));
                    delay += UnityEngine.Random.Range(0.1f, 0.3f);
                });
        }

        private IEnumerator CreateLightningStrikeForTarget(Unit unit, float delayTime)
        {
            // Counted in scaled time by WaitForSeconds. If this component is disabled first, the
            // strike is cancelled.
            yield return new WaitForSeconds(delayTime);
            _callLightning.CreateLightningStrike(unit, _effectiveness);
        }
    }
}
