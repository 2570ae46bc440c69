/*
 * Restores a share of the unit's maximum health once, when the effect is created, and shows a heal
 * indicator that outlives the effect's duration by 3. Expiry removes the indicator unless the
 * reference tests false. There is no tick or stack handling.
 */
using NorraVan.Game.ChannelSystem.Types;
using NorraVan.Game.Data;
using NorraVan.Game.Gameplay.VFX;
using NorraVan.Game.Managers;
using NorraVan.Game.Stats;
using NorraVan.Game.Utils;

namespace NorraVan.Game.Combat.Effects.Heal
{
    public class HealEffect : Effect
    {
        private HealEffectDefinition _effectDefinition;
        private StatusIndicator _statusVFX;
        protected override EffectData Data => _effectDefinition.Data;

        public HealEffect(HealEffectDefinition effectDefinition, IEffectApplicable unit,
            UnitStats owner) :
            base(unit, owner)
        {
            _effectDefinition = effectDefinition;
            Initialize();
        }

        protected override void OnEffectCreated()
        {
            // Example: max health 200 and RestoreHealthPercentage 0.3 heal 60, using the max
            // health at creation time.
            _unit.Stats.Heal(new Combat.Heal
            {
                Amount = _unit.Stats.MaxHealth.Value * _effectDefinition.Stats.Get("RestoreHealthPercentage")
            });

            _statusVFX = Singleton<VFXManager>.Instance.CreateVFX(StatusIndicatorVFX.Heal, new VFXSettings
            {
                Position = _unit.Position,
                TimeToLive = _effectDefinition.Duration + 3
            });
            _statusVFX.AttachTo(_unit.Stats);
        }

        protected override void OnEffectExpire()
        {
            if (!_statusVFX)
            {
                return;
            }

            _statusVFX.RemoveStatus();
        }
    }
}
