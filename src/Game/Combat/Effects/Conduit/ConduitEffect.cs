/*
 * Raises Storm damage that passes through the unit's BeforeDamageDealt pipe while the effect
 * lasts. Creation hooks IncreaseDamage into that pipe and attaches a conduit indicator, and start
 * reports one stack. Expiry unhooks the listener, removes the indicator and reports zero stacks.
 */
using NorraVan.Game.ChannelSystem.Types;
using NorraVan.Game.Data;
using NorraVan.Game.Gameplay.VFX;
using NorraVan.Game.Helpers.PipedEvents;
using NorraVan.Game.Managers;
using NorraVan.Game.Stats;
using NorraVan.Game.Utils;

namespace NorraVan.Game.Combat.Effects.Conduit
{
    public class ConduitEffect : Effect
    {
        private ConduitEffectDefinition _effectDefinition;
        private StatusIndicator _statusVFX;
        protected override EffectData Data => _effectDefinition.Data;

        public ConduitEffect(ConduitEffectDefinition effectDefinition, IEffectApplicable unit,
            UnitStats owner) :
            base(unit, owner)
        {
            _effectDefinition = effectDefinition;
            Initialize();
        }

        private void ChangeStacks(int amount)
        {
            _unit.EffectsSystem.OnStacksChanged.Invoke(new Stacks
                { Effect = StackableEffect.Conduit, Amount = amount });
        }

        protected override void OnEffectCreated()
        {
            _unit.Stats.BeforeDamageDealt.AddListener(IncreaseDamage);
            _statusVFX = Singleton<VFXManager>.Instance.CreateVFX(StatusIndicatorVFX.Conduit, new VFXSettings
            {
                Position = _unit.Position
            });

            _statusVFX.AttachTo(_unit.Stats);
        }

        protected override void OnEffectStarted()
        {
            // Always reports one stack, whatever Stacks holds.
            ChangeStacks(1);
        }

        protected override void OnEffectExpire()
        {
            // Mirrors the AddListener in OnEffectCreated so the multiplier stops together with the
            // effect.
            _unit.Stats.BeforeDamageDealt.RemoveListener(IncreaseDamage);
            _statusVFX.RemoveStatus();

            ChangeStacks(0);
        }

        /// <summary>
        /// Runs as a pipe listener: it takes each Damage and returns the one that goes on, so
        /// non-Storm damage is handed back untouched.
        /// </summary>
        private Damage IncreaseDamage(Damage damage)
        {
            if (damage.Type != DamageType.Storm)
            {
                return damage;
            }

            // Example: 0.25 turns 100 Storm damage into 125; the other fields are kept.
            damage.Value *= 1 + _effectDefinition.AdditionalDamage;
            return damage;
        }
    }
}
