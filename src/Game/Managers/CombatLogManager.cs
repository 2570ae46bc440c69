/*
 * Turns each damage event into a formatted combat-log line sent through OnNewMessage and passes
 * the same event to a DPS counter. Update advances that counter every frame, and it reports
 * changes through OnDpsChanged.
 */
using NorraVan.Game.Combat;
using NorraVan.Game.Data;
using NorraVan.Game.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace NorraVan.Game.Managers
{
    public class CombatLogManager : Singleton<CombatLogManager>
    {
        public UnityEvent<float> OnDpsChanged => _dpsCounter.OnDpsChanged;
        
        public UnityEvent<string> OnNewMessage = new();
        private DpsCounter _dpsCounter = new();

        private void Update() => _dpsCounter.Tick();

        public void Push(Damage damage)
        {
            OnNewMessage.Invoke(FormatMessage(damage));
            _dpsCounter.Push(damage);
        }
        
        private string FormatMessage(Damage damage) =>
            $"{GameText.FormatUnit(damage.Origin)} dealt {FormatDamage(damage)} damage to {GameText.FormatUnit(damage.Target)}";

        private string FormatDamage(Damage damage)
        {
            // The amount is written with no decimals, so 12.6 becomes 13. Critical hits are then
            // wrapped in bold with an exclamation mark, and prevented damage is appended in
            // italics with a DR tag before the damage type is added.
            var text = GameText.Format(damage.Amount.ToString("0"), AbilityStatType.Damage);
            if (damage.Critical.IsCritical)
                text = $"<b>{text}!</b>";
            if (damage.DamagePrevented > 0)
                text = $"{text} (<i>{damage.DamagePrevented:0} DR</i>)";
            return $"{text} {GameText.Format(damage.Type.ToString(), AbilityStatType.DamageType)}";
        }
    }
}
