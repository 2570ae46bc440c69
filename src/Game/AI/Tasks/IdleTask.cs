/*
 * Switches the unit back to the velocity-driven movement mixer and has no end condition, so it
 * runs until the graph leaves it.
 */
using NorraVan.Game.AI.Systems;
using NorraVan.Game.Utils;
using UnityEngine;
using ParadoxNotion.Design;
using NodeCanvas.Framework;

namespace NorraVan.Game.AI.Tasks
{
    [Name("Idle")]
    [Category("NorraVan/Basic")]
    public class IdleTask : GameActionTask
    {
        protected override void OnExecute()
        {
            base.OnExecute();
            this.agent.Unit.AnimationSystem.PlayMovement();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        protected override void OnStop()
        {
            base.OnStop();
        }
    }
}
