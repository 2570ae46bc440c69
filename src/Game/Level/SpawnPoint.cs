/*
 * A spawn location that can limit which units appear there. Reading Position asks the free-space
 * detector for a non-colliding point each time, so successive reads may return different points.
 */
using System.Collections.Generic;
using NorraVan.Game.AI;
using UnityEngine;

namespace NorraVan.Game.Level
{
    [RequireComponent(typeof(FreeSpaceDetection))]
    public class SpawnPoint : MonoBehaviour
    {
        [SerializeField] private FreeSpaceDetection _spaceDetection;
        
        [SerializeField] private List<Unit> _specificUnits = new List<Unit>();

        public bool HasSpecificUnitList => _specificUnits.Count > 0;
        public List<Unit> SpecificUnitList => _specificUnits;
        
        public Vector3 Position
        {
            get
            {
                _spaceDetection.SelectNotCollidingPoint();
                return _spaceDetection.SelectedInWorldPosition;
            }
        }
    }
}
