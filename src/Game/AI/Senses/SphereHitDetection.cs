/*
 * Reports a player hit when any collider on layer 6 lies within a sphere around this object whose
 * radius is the unit's attack range.
 */
using Code.Utils;
using UnityEngine;

namespace NorraVan.Game.AI.Senses
{
    public class SphereHitDetection : HitDetection
    {
        private const int PlayerLayer = 6;

        [SerializeField]
        private Unit _unit;
        /// <summary>
        /// One slot is enough, because only a non-zero count matters.
        /// </summary>
        private Collider[] _results = new Collider[1];

        public override bool DetectPlayer()
            => Physics.OverlapSphereNonAlloc(transform.position, _unit.Stats.AttackRange.Value, _results, Layers.LayersMask(PlayerLayer)) > 0;

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.position, _unit.Stats.AttackRange.Value);
        }
    }
}
