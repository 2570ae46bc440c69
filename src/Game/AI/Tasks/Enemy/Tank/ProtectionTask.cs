/*
 * Uses the unit's special ability named "Protect" and succeeds once the last animation has ended;
 * stopping reports the same ability finished.
 */
using ParadoxNotion.Design;
using NorraVan.Game.Data;
using UnityEngine;
using NodeCanvas.Framework;

namespace NorraVan.Game.AI.Tasks.Enemy.Tank
{
    [Name("Protection")]
    [Category("NorraVan/Enemy/Tank")]
    public class ProtectionTask : GameActionTask
    {
        protected override void OnExecute()
        {
            base.OnExecute();
            // The ability is looked up by name when the task starts and again in OnStop.
            SpecialAbility protectAbility = this.agent.Unit.CombatSystem.GetSpecialAbility("Protect");
            this.agent.Unit.CombatSystem.Use(protectAbility);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            if (this.agent.Unit.AnimationSystem.LastAnimationEnded)
            {
                this.EndAction(true);
            }
        }

        protected override void OnStop()
        {
            this.agent.Unit.CombatSystem.AbilityFinished(this.agent.Unit.CombatSystem.GetSpecialAbility("Protect"));
            base.OnStop();
        }
    }
}
