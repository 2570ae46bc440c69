/*
 * Checks whether any collider on layer 6 lies in a box reaching forward from this object along the
 * unit's attack range.
 */
using Code.Utils;
using UnityEngine;

namespace NorraVan.Game.AI.Senses
{
    public class BoxHitDetection : HitDetection
    {
        private const int PlayerLayer = 6;

        [SerializeField]
        private Unit _unit;

        private Collider[] _results = new Collider[1];
        private Vector3 _boxSize = Vector3.one;

        private void Start()
            => _boxSize = new Vector3(1f, 0.5f, _unit.Stats.AttackRange.Value);

        public override bool DetectPlayer()
            => Physics.OverlapBoxNonAlloc(_boxCenter, _boxSize * 0.5f, _results, transform.rotation, Layers.LayersMask(PlayerLayer)) > 0;

        /// <summary>
        /// The center sits half the range ahead, so with AttackRange 4 the box, half extents (0.5,
        /// 0.25, 2), spans 0 to 4 forward.
        /// </summary>
        private Vector3 _boxCenter
            => transform.position + transform.forward * (_unit.Stats.AttackRange.Value * 0.5f);

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            Gizmos.matrix = Matrix4x4.TRS(_boxCenter, transform.rotation, _boxSize);
            Gizmos.DrawWireCube(Vector3.zero, Vector3.one);
        }
    }
}
