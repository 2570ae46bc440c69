/*
 * A unit-bar pool built on AbstractTrackedUIObjectPool. GetList supplies the world state's units
 * that have CanBeTracked set, and any add to or removal from that unit list calls
 * TriggerSourceUpdate, so the base class works from the current list. Awake also builds a Sensor
 * from the tracking origin and range.
 */
using Code.UI.TrackedObjects;
using Code.Utils.Sensor;
using System.Collections.Generic;
using System.Linq;
using NorraVan.Game.AI;
using UnityEngine;
using UnityEngine.Rendering;

namespace NorraVan.Game.UI.TrackedObjects.UnitBar
{
  public class HealthBarPool : AbstractTrackedUIObjectPool<Unit>
  {
    [SerializeField] Transform _trackingOrigin;
    [SerializeField] float _trackingRange = 10;
    [SerializeField] WorldState _worldState;
    Sensor _sensor;

    void Awake()
    {
      _sensor = new Sensor(_trackingOrigin, _trackingRange);
      _worldState.Units.ItemAdded += OnAdded;
      _worldState.Units.ItemRemoved += OnRemoved;
    }

    /// <summary>
    /// The world state outlives the pool, so the handlers go with it.
    /// </summary>
    void OnDestroy()
    {
      _worldState.Units.ItemAdded -= OnAdded;
      _worldState.Units.ItemRemoved -= OnRemoved;
    }

    protected override List<Unit> GetList()
    {
      // Builds a new filtered list on each call.
      return _worldState.Units.Where(c => c.CanBeTracked).ToList();
    }

    void OnAdded(ObservableList<Unit> sender, ListChangedEventArgs<Unit> args)
    {
      TriggerSourceUpdate();
    }

    void OnRemoved(ObservableList<Unit> sender, ListChangedEventArgs<Unit> args)
    {
      TriggerSourceUpdate();
    }
  }
}
