/*
 * Weapon asset that bundles a name, a knockback flag, base damage, an area damage share, a
 * starting attack, a handler prefab and the talent it grants as its initial skill.
 */
using NorraVan.Game.Combat.Talents;
using NorraVan.Game.Gameplay;
using UnityEngine;

namespace NorraVan.Game.Data {
    [CreateAssetMenu(menuName = "Game/Data/Weapon")]
    public class Weapon : ScriptableObject {
        [SerializeField] private string _name;
        [SerializeField] private bool _canKnockback;
        [SerializeField] private float _damage;
        /// <summary>
        /// The inspector limits this to 0..1, so it holds a fraction rather than a number out of
        /// 100.
        /// </summary>
        [Range(0, 1)][SerializeField] private float _areaDamagePercent;
        [SerializeField] private Attack _startingAttack;
        [SerializeField] private WeaponHandler _prefab;

        [SerializeField] private TalentDefinition _initialSkill;

        public TalentDefinition InitialSkill => _initialSkill;
        public string Name => _name;
        public bool CanKnockback => _canKnockback;
        public float Damage => _damage;
        public float AreaDamagePercent => _areaDamagePercent;
        public Attack StartingAttack => _startingAttack;
        public WeaponHandler Prefab => _prefab;
    }
}
