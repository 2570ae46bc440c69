/*
 * Maps each talent discipline to the icon sprite assigned in the inspector for it.
 */
using UnityEngine;
using NorraVan.Game.Enums;

namespace NorraVan.Game.Data {
    [CreateAssetMenu(menuName = "Game/ColorSchemes/Talent Discipline")]
    public class TalentDisciplineData : ScriptableObject {
        [SerializeField] private Sprite _combatIcon;
        [SerializeField] private Sprite _fireIcon;
        [SerializeField] private Sprite _stormIcon;
        [SerializeField] private Sprite _earthIcon;
        [SerializeField] private Sprite _bloodIcon;
        
        /// <summary>
        /// The switch has no default arm, so a discipline value not listed here throws a
        /// SwitchExpressionException.
        /// </summary>
        public Sprite Icon(TalentDiscipline discipline) => discipline switch {
            TalentDiscipline.Combat => _combatIcon,
            TalentDiscipline.Fire => _fireIcon,
            TalentDiscipline.Storm => _stormIcon,
            TalentDiscipline.Earth => _earthIcon,
            TalentDiscipline.Blood => _bloodIcon
        };
    }
}
