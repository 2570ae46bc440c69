/*
 * Spawns the blazing-trail area effect at this talent's own position through the VFX manager and
 * plays it. Nothing is subscribed during initialisation, so each trail appears only when Use is
 * invoked from outside.
 */
using NorraVan.Game.AI;
using NorraVan.Game.Gameplay.Environment;
using NorraVan.Game.Managers;
using UnityEngine;

namespace NorraVan.Game.Combat.Talents
{
    public class BlazingTrailTalent : Talent
    {
        [SerializeField]
        private NorraVan.Game.Data.AbilityStats _abilityStats;

        [SerializeField]
        private WorldState _worldState;

        [SerializeField]
        private BlazingTrailAreaEffect _areaEffectPrefab;

        protected override void InitPower()
        {
        }

        /// <summary>
        /// Has no subscription in InitPower, so it runs only when another component calls it.
        /// </summary>
        public void Use()
        {
            VFXManager.Instance
                .CreateVFX(_areaEffectPrefab, new VFXSettings
                {
                    Position = transform.position,
                })
                .Play();
        }
    }
}
