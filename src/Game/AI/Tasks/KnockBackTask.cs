/*
 * Waits out a knock-back applied elsewhere and succeeds on the first update in which the status
 * system no longer reports the unit knocked back, which is the very first update if it never was.
 */
using ParadoxNotion.Design;
using NorraVan.Game.AI.Systems;
using UnityEngine;
using NodeCanvas.Framework;

namespace NorraVan.Game.AI.Tasks
{
    [Name("KnockBack")]
    [Category("NorraVan/Combat")]
    public class KnockBackTask : GameActionTask
    {
        protected override void OnExecute()
        {
            base.OnExecute();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            if (!this.agent.Unit.StatusSystem.IsKnockedBack)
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
