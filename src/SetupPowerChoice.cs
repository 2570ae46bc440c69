/*
 * Hands the configured talent to a selection card, which fills itself in or hides when the talent
 * is missing.
 */
using UnityEngine;
using NorraVan.Game.Data;

namespace NorraVan
{
    public class SetupPowerChoice : MonoBehaviour
    {
        [SerializeField] private TalentDefinition _talentDefinition;
        [SerializeField] private PowerSelectionCardUI _powerSelectionCardUI;

        private void Setup()
        {
            _powerSelectionCardUI.Create(_talentDefinition);
        }
    }
}
