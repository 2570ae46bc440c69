using NorraVan.Game.UI.Notification;
using TMPro;
using UnityEngine;

namespace UI.Scripts.UI.HUD
{
    /// <summary>
    /// Shows a plain text notice, such as the ones raised on the notification StringChannel.
    /// </summary>
    public class TextNotification : UINotification
    {
        [SerializeField]
        private CanvasGroup _group = null;
        [SerializeField]
        private TMP_Text _text = null;

        public void CreateNotification(string text)
        {
            _text.text = text;
            FadeInNotification(_group);
        }
    }
}
