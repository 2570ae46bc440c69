/*
 * Starts an attack through the combat system and succeeds on the first update in which the
 * animation system reports that its last animation has ended.
 */
using UnityEngine;
using ParadoxNotion.Design;
using NodeCanvas.Framework;

namespace NorraVan.Game.AI.Tasks
{
    [Name("Attack")]
    [Category("NorraVan/Combat")]
    public class AttackTask : GameActionTask
    {
        protected override void OnExecute()
        {
            base.OnExecute();
            agent.Unit.CombatSystem.Attack();
        }


        protected override void OnUpdate()
        {
            base.OnUpdate();
            // If the attack started no clip that clears the flag, the task finishes on its first
            // update.
            if (this.agent.Unit.AnimationSystem.LastAnimationEnded)
            {
                this.EndAction(true);
            }

        }

        protected override void OnStop()
        {
            base.OnStop();
        }
    }
}
