/*
 * A Node Canvas action that starts the unit's anticipation animation and has no end condition of
 * its own, so it runs until the graph leaves it.
 */
using NorraVan.Game.AI.Systems;
using NorraVan.Game.Combat;
using UnityEngine;
using ParadoxNotion.Design;
using NodeCanvas.Framework;

namespace NorraVan.Game.AI.Tasks
{
    [Name("Anticipate")]
    [Category("NorraVan/Combat")]
    public class AnticipateTask : GameActionTask
    {
        protected override void OnExecute()
        {
            base.OnExecute();
            this.agent.Unit.AnimationSystem.PlayAnticipate();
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
