/*
 * Stackable damage-over-time effect. On creation it attaches a bleed status VFX to the unit and
 * reads its per-stack health percentage and the unit's current max health. Start, stack gains and
 * stack losses all go through ChangeStacks. ChangeStacks recomputes the per-tick damage for the
 * new stack count and announces the count through the unit's OnStacksChanged event. Each tick
 * deals that damage as Physical from the owner's stats. Expiry and removal clear the VFX and
 * report zero stacks.
 */
using NorraVan.Game.ChannelSystem.Types;
using NorraVan.Game.Gameplay.VFX;
using NorraVan.Game.Managers;
using NorraVan.Game.Stats;
using NorraVan.Game.Utils;

namespace NorraVan.Game.Combat.Effects.Bleed {
    public class BleedEffect : Effect {
        public BleedEffect(BleedEffectDefinition effectDefinition, IEffectApplicable unit, UnitStats owner) : base(unit, owner) {
            _effectDefinition = effectDefinition;
            Initialize();
        }

        private BleedEffectDefinition _effectDefinition;
        private StatusIndicator _statusVFX;

        private float _healthPercentPerStack; // get from effect stats
        /// <summary>
        /// Captured once in OnEffectCreated, so later max-health changes do not alter the tick
        /// damage.
        /// </summary>
        private float _maxHealth;

        private float _tickDamage;

        /// <summary>
        /// Stack count that _tickDamage was last computed for; starts at 0, so a reset to 0 before
        /// any stacks are applied returns early.
        /// </summary>
        private int _calculatedForStacks;

        protected override EffectData Data { get { return _effectDefinition.Data; } }

        protected override void OnEffectCreated() {
            _statusVFX = VFXManager.Instance.CreateVFX(StatusIndicatorVFX.Bleed, new VFXSettings {
                Position = _unit.Position,
            });

            _statusVFX.AttachTo(_unit.Stats);

            _healthPercentPerStack = _effectDefinition.Stats.Get("HealthPercentPerStack");
            _maxHealth = _unit.Stats.MaxHealth.Value;
        }

        protected override void OnEffectStarted() {
            ChangeStacks(Stacks);
        }

        private void ChangeStacks(int amount) {
            // Skips the recompute and the event when the count has not changed, so listeners get
            // one notification per real change.
            if ( amount == _calculatedForStacks ) {
                return;
            }

            // Example: 0.05 per stack, 3 stacks, 200 max health and a Duration of 6 give 0.05 × 3
            // × 200 / 6 = 5 damage per tick.
            _tickDamage = (_healthPercentPerStack * amount * _maxHealth) / _effectDefinition.Duration;

            _unit.EffectsSystem.OnStacksChanged.Invoke(new Stacks { Effect = StackableEffect.Bleed, Amount = amount });

            _calculatedForStacks = amount;
        }

        protected override void OnEffectTick() {
            // Damage comes from the applying unit's stats, not the bleeding unit's, and is
            // labelled with the definition's display name.
            _owner.DealDamage(_unit.Stats, new Damage {
                Origin = _effectDefinition.DisplayName,
                Value = _tickDamage,
                Type = DamageType.Physical
            });
        }

        protected override void OnEffectExpire() {
            _statusVFX.RemoveStatus();
            // Resets to zero stacks so the stack display clears.
            ChangeStacks(0);
        }

        public override void OnEffectRemove() {
            _statusVFX.RemoveStatus();
            ChangeStacks(0);
        }

        protected override void OnStackApplied() {
            ChangeStacks(Stacks);
        }

        protected override void OnStackExpired() {
            ChangeStacks(Stacks);
        }
    }
}
