/*
 * Uses a special ability and channels it for the ability's duration through the status system,
 * succeeding once the status system no longer reports an active status.
 */
using ParadoxNotion.Design;
using NorraVan.Game.Data;
using NorraVan.Game.Indicator;
using NorraVan.Game.Managers;
using UnityEngine;

namespace NorraVan.Game.AI.Tasks.Enemy
{
    [Name("Channeled Ability")]
    [Category("NorraVan/Enemy")]
    public class ChanneledAbilityTask : GameActionTask
    {
        public SpecialAbility SpecialAbility;

        protected override void OnExecute()
        {
            base.OnExecute();

            if (!this.agent.Unit.CombatSystem.HasSpecialAbility(SpecialAbility))
            {
                EndAction(false);
                return;
            }

            this.agent.Unit.CombatSystem.Use(SpecialAbility);
            // When StartChannel returns false, the task fails even though the ability has already
            // been used.
            if (!agent.Unit.StatusSystem.StartChannel(SpecialAbility.Stats.Duration))
            {
                EndAction(false);
            }
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            if (!this.agent.Unit.StatusSystem.IsStatusActive)
            {
                this.EndAction(true);
            }
        }

        protected override void OnStop()
        {
            // Runs on success, failure and interruption, including when the unit lacked the
            // ability.
            this.agent.Unit.CombatSystem.AbilityFinished(SpecialAbility);

            base.OnStop();
        }
    }
}
