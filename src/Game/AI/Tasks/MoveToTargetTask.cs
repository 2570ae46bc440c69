/*
 * Chases the player avatar by setting its position as the destination on start and again every
 * update; stopping clears the destination.
 */
using NorraVan.Game.AI.Systems;
using UnityEngine;
using ParadoxNotion.Design;
using NodeCanvas.Framework;

namespace NorraVan.Game.AI.Tasks
{
    [Name("Move To")]
    [Category("NorraVan/Basic")]
    public class MoveToTargetTask : GameActionTask
    {

        protected override void OnExecute()
        {
            base.OnExecute();

            // Requires the world state's player avatar to have been introduced before this task
            // runs.
            this.agent.Unit.MoveSystem.SetDestination(this.agent.Unit.Brain.PlayerAvatar.Position);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            this.agent.Unit.MoveSystem.SetDestination(this.agent.Unit.Brain.PlayerAvatar.Position);
        }

        protected override void OnStop()
        {
            base.OnStop();
            this.agent.Unit.MoveSystem.ClearDestination();
        }
    }
}
