/*
 * Editor asset that maps each talent quality to a pair of colors, one for text and one for the
 * frame, which Scheme returns on request.
 */
using NorraVan.Game.Enums;
using UnityEngine;

namespace NorraVan.Game.Data {
    [CreateAssetMenu(menuName = "Game/ColorSchemes/Talent Quality")]
    public class TalentQualityColorScheme : ScriptableObject {
        /// <summary>
        /// Returned by value, so each call hands out a separate copy of the two colors.
        /// </summary>
        public struct QualityColorScheme {
            public Color32 Text;
            public Color32 Frame;
        }

        [SerializeField] private Color32 _commonText;
        [SerializeField] private Color32 _commonFrame;
        
        [SerializeField] private Color32 _rareText;
        [SerializeField] private Color32 _rareFrame;
        
        [SerializeField] private Color32 _epicText;
        [SerializeField] private Color32 _epicFrame;
        
        [SerializeField] private Color32 _legendaryText;
        [SerializeField] private Color32 _legendaryFrame;

        /// <summary>
        /// Builds the pair from the matching serialized fields; with no default arm, an unlisted
        /// quality throws a SwitchExpressionException.
        /// </summary>
        public QualityColorScheme Scheme(TalentQuality quality) => quality switch {
            TalentQuality.Common => new QualityColorScheme { Text = _commonText, Frame = _commonFrame },
            TalentQuality.Rare => new QualityColorScheme { Text = _rareText, Frame = _rareFrame },
            TalentQuality.Epic => new QualityColorScheme { Text = _epicText, Frame = _epicFrame },
            TalentQuality.Legendary => new QualityColorScheme { Text = _legendaryText, Frame = _legendaryFrame }
        };
    }
}
