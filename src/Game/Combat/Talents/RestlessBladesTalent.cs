/*
 * On each direct hit, DirectHit goes over the player's four skill slots. For every slot that holds
 * a talent with a running cooldown, it cuts that cooldown by the ability's Duration; empty slots
 * and idle cooldowns are skipped. InitPower has nothing to set up.
 */
using NorraVan.Game.AI;
using NorraVan.Game.Data;
using NorraVan.Game.Stats;
using UnityEngine;

namespace NorraVan.Game.Combat.Talents
{
    public class RestlessBladesTalent : Talent
    {
        [SerializeField] private WorldState _worldState;
        [SerializeField] private AbilityStats _abilityStats;

        protected override void InitPower()
        {
        }

        public void DirectHit(Unit unit)
        {
            ReduceCooldown(_worldState.PlayerAvatar.Talents.SkillSlot1);
            ReduceCooldown(_worldState.PlayerAvatar.Talents.SkillSlot2);
            ReduceCooldown(_worldState.PlayerAvatar.Talents.SkillSlot3);
            ReduceCooldown(_worldState.PlayerAvatar.Talents.SkillSlot4);
        }

        private void ReduceCooldown(Code.Utils.ObservableValue<TalentDefinition> skillSlot)
        {
            if (!skillSlot.IsSet)
            {
                return;
            }

            if (!skillSlot.Value.Cooldown.IsRunning)
            {
                return;
            }

            skillSlot.Value.Cooldown.ReduceTime(_abilityStats.Duration);
        }
    }
}
