/*
 * A pool of HealthBar instances, parented under this object and registered with PoolSystems. Get
 * returns the first bar whose Tracked is null, or creates a new one when none is free, so the pool
 * grows and never shrinks. At creation each bar gets the scene's main camera and this pool's
 * canvas.
 */
using System.Collections.Generic;
using NorraVan.Game.Data;
using NorraVan.Game.Managers;
using UnityEngine;

namespace NorraVan.Game.UI.TrackedObjects.HealthBar
{
  public class HealthBarPool : MonoBehaviour
  {
    [SerializeField] bool _populateOnStart = false;
    [SerializeField][Tooltip("This is initial size if populate on start is selected. ")] int _poolSize = 10;
    [SerializeField] HealthBar _trackedObjectPrefab;
    [SerializeField] Canvas _canvas;

    [SerializeField] PoolSystems _poolSystems;
    List<HealthBar> _pool = new();

    public void FillObjects()
    {
      // Counts children, not _pool entries, so any other children under this transform also count
      // toward _poolSize.
      while (transform.childCount < _poolSize)
      {
        CreateTrackedObject();
      }
    }

    void Start()
    {
      if (_populateOnStart == true)
      {
        FillObjects();
      }

      _poolSystems.Set(this);
    }

    HealthBar CreateTrackedObject()
    {
      var trackedObject = Instantiate(_trackedObjectPrefab, transform);
      trackedObject.MainCamera = SceneLoadManager.Instance.MainCamera;
      trackedObject.Canvas = _canvas;
      // Named by creation order; HealthBar.Assign later renames the bar after its unit.
      trackedObject.name = string.Format("HealthBar {0}", _pool.Count);
      _pool.Add(trackedObject);
      return trackedObject;
    }

    public HealthBar Get()
    {
      var result = _pool.Find(i => i.IsAssigned == false);

      if (result == null)
      {
        result = CreateTrackedObject();
      }

      return result;
    }
  }
}
