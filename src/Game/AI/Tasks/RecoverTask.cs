/*
 * Each step only defers to the base task and none ends the action, so the task runs until the
 * graph moves on.
 */
using ParadoxNotion.Design;
using NorraVan.Game.AI.Systems;
using UnityEngine;
using NodeCanvas.Framework;

namespace NorraVan.Game.AI.Tasks
{
    [Name("Recover")]
    [Category("NorraVan/Combat")]
    public class RecoverTask : GameActionTask
    {
        protected override void OnExecute()
        {
            base.OnExecute();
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
