/*
 * Plays the death animation on start and never ends by itself, so it stays running until the graph
 * stops it.
 */
using ParadoxNotion.Design;
using UnityEngine;
using NodeCanvas.Framework;


namespace NorraVan.Game.AI.Tasks
{
    [Name("Die")]
    [Category("NorraVan/Combat")]
    public class DieTask : GameActionTask
    {
        protected override void OnExecute()
        {
            base.OnExecute();
            agent.Unit.AnimationSystem.PlayDeath();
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
