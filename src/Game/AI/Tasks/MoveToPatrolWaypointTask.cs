/*
 * Moves the unit toward the patrol system's current destination and has no end condition.
 */
using NorraVan.Game.AI.Systems;
using UnityEngine;
using ParadoxNotion.Design;
using NodeCanvas.Framework;

namespace NorraVan.Game.AI.Tasks
{
    [Name("Move To Patrol Waypoint")]
    [Category("NorraVan/Basic")]
    public class MoveToPatrolWaypointTask : GameActionTask
    {
        protected override void OnExecute()
        {
            base.OnExecute();
            this.agent.Unit.MoveSystem.SetDestination(this.agent.Unit.PatrolSystem.PatrolDestination);
        }


        protected override void OnUpdate()
        {
            base.OnUpdate();
            // Sending the destination again every update lets the unit follow a waypoint that has
            // changed.
            this.agent.Unit.MoveSystem.SetDestination(this.agent.Unit.PatrolSystem.PatrolDestination);
        }

        protected override void OnStop()
        {
            base.OnStop();
            // Clearing the destination keeps the move system from heading to the waypoint after
            // the task stops.
            this.agent.Unit.MoveSystem.ClearDestination();
        }
    }
}
