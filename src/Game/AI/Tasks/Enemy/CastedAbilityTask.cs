/*
 * Uses a special ability, optionally after a warning. With DisplayDangerIndicator set, the unit
 * plays its anticipation animation and a danger indicator sized to the ability's area and prepare
 * time appears at its position. The ability is then used only when the combat system raises
 * OnDangerIndicatorFinished. Without an indicator, the ability is used right away. The task
 * succeeds once any indicator is done and the last animation has ended, and stopping always
 * reports the ability finished.
 */
using ParadoxNotion;
using ParadoxNotion.Design;
using NorraVan.Game.AI.Systems;
using NorraVan.Game.Data;
using NorraVan.Game.Indicator;
using NorraVan.Game.Managers;
using NorraVan.Game.Utils;
using UnityEngine;

namespace NorraVan.Game.AI.Tasks.Enemy
{
    [Name("Casted Ability")]
    [Category("NorraVan/Enemy")]
    public class CastedAbilityTask : GameActionTask
    {
        public SpecialAbility SpecialAbility;

        private DangerIndicator _dangerIndicator;

        private bool _listenerInitialized;

        protected override void OnExecute()
        {
            base.OnExecute();

            if (!this.agent.Unit.CombatSystem.HasSpecialAbility(SpecialAbility))
            {
                // A unit without this ability fails the task at once; OnStop still runs and calls
                // AbilityFinished.
                EndAction(false);
                return;
            }

            // The task object is reused each run, so the listener is added once per run and taken
            // off in OnStop, leaving other indicators of the unit alone.
            if (!_listenerInitialized)
            {
                this.agent.Unit.CombatSystem.OnDangerIndicatorFinished.AddListener(ExecuteSpecialAbility);
                _listenerInitialized = true;
            }


            if (SpecialAbility.DisplayDangerIndicator)
            {
                this.agent.Unit.AnimationSystem.PlayAnticipate();
                _dangerIndicator =
                    Singleton<SpawnerManager>.Instance.Create<DangerIndicator>(
                        SpecialAbility.DangerIndicator, 
                        new CommonSpawnSettings{ Position = this.agent.Unit.Position }
                    );

                // The ability's area becomes the indicator size and its prepare time the duration;
                // DestroyOnEnd lets the indicator remove itself when it finishes.
                _dangerIndicator.Configure(new AreaDangerIndicatorSettings()
                {
                    Owner = this.agent.Unit,
                    Size = SpecialAbility.Stats.Area,
                    Time = SpecialAbility.PrepareTime,
                    DestroyOnEnd = true
                });

                _dangerIndicator.Show();

                this.agent.Unit.CombatSystem.TogglePreparation(SpecialAbility);
                // Returning here leaves the actual use to ExecuteSpecialAbility, which is called
                // from the combat system's indicator-finished event.
                return;
            }

            ExecuteSpecialAbility();
        }

        private void ExecuteSpecialAbility()
        {
            this.agent.Unit.CombatSystem.Use(SpecialAbility);

            if (SpecialAbility.DisplayDangerIndicator)
            {
                // Only the path with an indicator reports the ability finished here; OnStop
                // reports it again when the task ends.
                this.agent.Unit.CombatSystem.AbilityFinished(SpecialAbility);
            }
        }


        protected override void OnUpdate()
        {
            base.OnUpdate();

            if (SpecialAbility.DisplayDangerIndicator)
            {
                // Both the indicator's timer and the unit's last animation must be finished before
                // the task succeeds.
                if (_dangerIndicator.IsDone && this.agent.Unit.AnimationSystem.LastAnimationEnded)
                {
                    this.EndAction(true);
                }

                return;
            }

            if (this.agent.Unit.AnimationSystem.LastAnimationEnded)
            {
                this.EndAction(true);
            }
        }

        protected override void OnStop()
        {
            this.agent.Unit.CombatSystem.AbilityFinished(SpecialAbility);
            // Removing the listener and resetting the flag lets the next run subscribe again.
            this.agent.Unit.CombatSystem.OnDangerIndicatorFinished.RemoveListener(ExecuteSpecialAbility);
            _listenerInitialized = false;

            base.OnStop();
        }
    }
}
