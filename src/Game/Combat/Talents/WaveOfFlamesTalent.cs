/*
 * Each time the skill is used, spawns the flame area-effect prefab at this talent's own position
 * through the VFX manager and starts it playing. InitPower sets up the hook to OnSkillUsed.
 */
using NorraVan.Game.AI;
using NorraVan.Game.Data;
using NorraVan.Game.Gameplay.Environment;
using NorraVan.Game.Managers;
using NorraVan.Game.Utils;
using UnityEngine;

namespace NorraVan.Game.Combat.Talents
{
    public class WaveOfFlamesTalent : Talent
    {
        [SerializeField] private AbilityStats _abilityStats;
        [SerializeField] private WorldState _worldState;
        [SerializeField] private WaveOfFlamesAreaEffect _areaEffectPrefab;

        protected override void InitPower()
        {
            _talentDefinition.OnSkillUsed.AddListener(Use);
        }

        public void Use()
        {
            Singleton<VFXManager>.Instance.CreateVFX(_areaEffectPrefab,
                    new VFXSettings
                    {
                        Position = transform.position
                    })
                .Play();
        }
    }
}
