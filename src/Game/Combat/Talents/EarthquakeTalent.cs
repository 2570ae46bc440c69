/*
 * When the talent's skill is used, spawns the earthquake area effect at this talent's position and
 * plays it. The effect is scaled uniformly by the ability's Area.
 */
using NorraVan.Game.AI;
using NorraVan.Game.Gameplay.Environment;
using NorraVan.Game.Helpers;
using NorraVan.Game.Managers;
using UnityEngine;

namespace NorraVan.Game.Combat.Talents
{
    public class EarthquakeTalent : Talent
    {
        [SerializeField]
        private NorraVan.Game.Data.AbilityStats _abilityStats;

        [SerializeField]
        private WorldState _worldState;

        [SerializeField]
        private EarthquakeAreaEffect _areaEffectPrefab;
        private Vector3 _size;

        protected override void InitPower()
        {
            // Computed once, so an Area of 4 gives a scale of (4, 4, 4). Later changes to Area are
            // not reflected.
            _size = Vector3.one * _abilityStats.Area;
            _talentDefinition.OnSkillUsed.AddListener(Use);
        }

        public void Use()
        {
            VFXManager.Instance
                .CreateVFX(_areaEffectPrefab, new VFXSettings
                {
                    Position = transform.position,
                    Scale = _size,
                })
                .Play();
        }
    }
}
