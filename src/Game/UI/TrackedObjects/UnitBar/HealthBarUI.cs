/*
 * A simpler unit bar on the generic tracked-UI base class. When shown, it initializes its progress
 * bar to the unit's health percentage; on each base update it refreshes the bar, and it follows
 * the unit's own transform.
 */
using Code.UI.TrackedObjects;
using MoreMountains.Tools;
using NorraVan.Game.AI;
using UnityEngine;

namespace NorraVan.Game.UI.TrackedObjects.UnitBar
{
  public class HealthBarUI : AbstractTrackedUIObject<Unit>
  {
    [SerializeField] WorldState _player;
    [SerializeField] MMProgressBar _progressBar;

    protected override void UpdateTrackedObject()
    {
      if (!IsAssigned)
      {
        return;
      }

      _progressBar.UpdateBar01(Tracked.HealthPercentage);
    }

    protected override void BeforeObjectShow(Unit track)
    {
      _progressBar.Initialization();
      _progressBar.BarProgress = track.HealthPercentage;
    }

    protected override void BeforeObjectHide()
    {

    }

    protected override Transform GetTransformToTrack()
    {
      return Tracked.transform;
    }
  }
}
