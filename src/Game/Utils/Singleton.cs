/*
 * Generic MonoBehaviour singleton. In play mode, Awake records the newest instance. If none is
 * recorded, Instance searches the scene and, failing that, creates a GameObject with the
 * component. HasInstance, TryGetInstance and Current only read the field, without searching or
 * creating.
 */
using UnityEngine;

namespace NorraVan.Game.Utils
{
  public class Singleton<T> : MonoBehaviour where T : Component
  {
    protected static T _instance;

    public static bool HasInstance => _instance != null;
    public static T TryGetInstance() => HasInstance ? _instance : null;

    public static T Current => _instance;
    public static T Instance
    {
      get
      {
        if (_instance == null)
        {
          _instance = FindObjectOfType<T>();
          if (_instance == null)
          {
            var go = new GameObject();
            go.name = typeof(T).Name + "_AutoCreated";
            _instance = go.AddComponent<T>();
          }
        }
        return _instance;
      }
    }

    protected virtual void Awake()
    {
      if (Application.isPlaying == false)
      {
        return;
      }

      _instance = this as T;
    }
  }
}
