/*
 * Shows a talent's display name and icon in one canvas group when a caller passes a talent, then
 * fades it in and out using the shared UINotification timing.
 */
using NorraVan.Game.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace NorraVan.Game.UI.Notification
{
    public class PowerAcquiredNotification : UINotification
    {
        [SerializeField]
        private CanvasGroup _group = null;
        [SerializeField]
        private TMP_Text _talentName = null;
        [SerializeField]
        private Image _icon = null;

        public void CreateNotification(TalentDefinition talent)
        {
            _talentName.text = talent.DisplayName;
            _icon.sprite = talent.Icon;
            FadeInNotification(_group);
        }
    }
}
