/*
 * Deals fire damage over time scaled by the stack count, and keeps the unit's stack display and a
 * burn status indicator in step with the effect. The base Effect drives it. Creation makes and
 * attaches the indicator. Start and every stack gain or loss send the current Stacks through the
 * unit's OnStacksChanged event. Each tick deals damage, and expiry or removal send zero and remove
 * the indicator.
 */
using NorraVan.Game.ChannelSystem.Types;
using NorraVan.Game.Data;
using NorraVan.Game.Gameplay.VFX;
using NorraVan.Game.Managers;
using NorraVan.Game.Stats;
using NorraVan.Game.Utils;

namespace NorraVan.Game.Combat.Effects.Burn
{
    public class BurnEffect : Effect
    {
        private BurnEffectDefinition _effectDefinition;
        private StatusIndicator _statusVFX;
        protected override EffectData Data => _effectDefinition.Data;

        public BurnEffect(BurnEffectDefinition effectDefinition, IEffectApplicable unit,
            UnitStats owner) :
            base(unit, owner)
        {
            _effectDefinition = effectDefinition;
            Initialize();
        }

        /// <summary>
        /// Every stack change goes through here, so the unit's listeners always get the full count
        /// tagged as Burn, not a difference.
        /// </summary>
        private void ChangeStacks(int amount)
        {
            _unit.EffectsSystem.OnStacksChanged.Invoke(new Stacks
                { Effect = StackableEffect.Burn, Amount = amount });
        }

        protected override void OnEffectCreated()
        {
            _statusVFX = Singleton<VFXManager>.Instance.CreateVFX(StatusIndicatorVFX.Burn, new VFXSettings
            {
                Position = _unit.Position
            });

            _statusVFX.AttachTo(_unit.Stats);
        }

        protected override void OnEffectStarted()
        {
            // Sends the count after PrepareCountdown has run. With individually timed stacks the
            // first stack timer already exists, so the count is 1 rather than 0.
            ChangeStacks(Stacks);
        }

        protected override void OnEffectTick()
        {
            // Example: base damage 5 with 3 stacks is 15, scaled once by DealDamage.
            _owner.DealDamage(_unit.Stats, new Damage
            {
                Origin = _effectDefinition.DisplayName,
                Value = _effectDefinition.Stats.Damage * Stacks,
                Type = DamageType.Fire
            });
        }

        protected override void OnEffectExpire()
        {
            // Both expiry and removal report zero stacks and remove the indicator.
            _statusVFX.RemoveStatus();

            ChangeStacks(0);
        }

        public override void OnEffectRemove()
        {
            _statusVFX.RemoveStatus();
            ChangeStacks(0);
        }

        protected override void OnStackApplied()
        {
            ChangeStacks(Stacks);
        }

        /// <summary>
        /// Reported after Tick takes the finished timer out of the list, so the count no longer
        /// includes the expired stack.
        /// </summary>
        protected override void OnStackExpired()
        {
            ChangeStacks(Stacks);
        }
    }
}
