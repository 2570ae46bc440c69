/*
 * Drives one selectable card for a talent. Create fills in the name, description, icons and
 * quality colors from a TalentDefinition. SetCursor dims the card when its row is not active, and
 * Select raises OnSelected with the stored talent.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using TMPro;
using NorraVan.Game.Data;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace NorraVan
{
    public class PowerSelectionCardUI : MonoBehaviour
    {
        [SerializeField] private TMP_Text _name;
        [SerializeField] private TMP_Text _desc;
        [SerializeField] private Image _powerIcon;
        [SerializeField] private Image _iconFrame;
        [SerializeField] private Image _disciplineIcon;
        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private TalentQualityColorScheme _qualityColors;
        [SerializeField] private TalentDisciplineData _disciplineColors;
        
        private RectTransform _slot;

        public bool ActiveRow { get; private set; }
        public UnityEvent<TalentDefinition> OnSelected = new ();
        
        private TalentDefinition _talentDefinition;

        public void Create(TalentDefinition talentDefinition)
        {
            // A null talent only hides the card. The talent from an earlier Create stays stored,
            // and Select still reports it.
            gameObject.SetActive(null != talentDefinition);
            if (talentDefinition)
            {
                _talentDefinition = talentDefinition;
                _powerIcon.sprite = _talentDefinition.Icon;
                _name.text = _talentDefinition.DisplayName;
                _desc.text = _talentDefinition.Description;
                // The talent's quality selects one color scheme, which drives both the frame and
                // the name text.
                var qualityColorScheme = _qualityColors.Scheme(_talentDefinition.Quality);
                _iconFrame.color = qualityColorScheme.Frame;
                _name.color = qualityColorScheme.Text;
                _disciplineIcon.sprite = _disciplineColors.Icon(_talentDefinition.Discipline);
            }
        }
        
        public void SetCursor(bool activeRow)
        {
            ActiveRow = activeRow;
            // Inactive rows drop to 20% opacity instead of hiding.
            _canvasGroup.alpha = ActiveRow ? 1f : 0.2f;
        }
        
        public void Select()
        {
            OnSelected.Invoke(_talentDefinition);
        }
    }
}
