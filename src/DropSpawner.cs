/*
 * Spawns a health orb at a random free spot near this object. Start picks the spot, builds a
 * Bezier path to it and sends a trail effect along that path. When the path finishes, the orb is
 * spawned at the same spot and this object destroys itself one second later.
 */
using NorraVan.Game.Gameplay.Level;
using NorraVan.Game.Gameplay.VFX;
using NorraVan.Game.Managers;
using NorraVan.Game.Utils;
using UnityEngine;

namespace NorraVan
{
    public class DropSpawner : MonoBehaviour
    {
        [SerializeField] private FreeSpaceDetection _freeSpaceDetection;
        [SerializeField] private BezierPathCreator _bezierPathCreator;
        [SerializeField] private PathFollower _pathFollower;
        [SerializeField] private VFXObject _trailVFXObject;

        private void Awake()
        {
            // Subscribed in Awake so the listener exists before Start begins the path.
            _pathFollower.OnPathFinished.AddListener(CreateDrop);
        }

        private VFXObject _tempVFXTrail;
        
        private void Start()
        {
            DrawBezierFromCenterToFreeSpace();
        }

        private void CreateDrop()
        {
            if (_tempVFXTrail)
            {
                _tempVFXTrail.DelayedDispose(3f);
            }
            
            // SelectedPosition is the offset stored and returned by Start's
            // SelectNotCollidingPoint call, so the orb uses the point the path was built toward.
            Singleton<SpawnerManager>.Instance.SpawnHealthOrb(transform.position + _freeSpaceDetection.SelectedPosition);
            Destroy(gameObject, 1f);
        }

        private void DrawBezierFromCenterToFreeSpace()
        {
            var freeSpaceOffset = _freeSpaceDetection.SelectNotCollidingPoint();
            _bezierPathCreator.Calculate(transform.position, transform.position + freeSpaceOffset);
            _tempVFXTrail = Singleton<VFXManager>.Instance.CreateVFX(_trailVFXObject, new VFXSettings { Position = transform.position, PlayOnInstantiate = true });
             _pathFollower.FollowPath(_tempVFXTrail.gameObject, _bezierPathCreator.Path);
        }
    }
}
