/*
 * Channel asset, made from the Qualador Channel System Custom menu, that carries TalentDefinition
 * items.
 */
using NorraVan.Game.Data;
using UnityEngine;
using Qualador.Library.ChannelSystem.Channels;

namespace NorraVan.Game.ChannelSystem.Channels {
    [CreateAssetMenu(menuName = "Qualador/Channel System/Custom/Talent Definition", fileName = "GameChannel_TalentDefinition")]
    public class TalentDefinitionChannel : BaseChannel<TalentDefinition> {
        public TalentDefinitionChannel() { }
    }
}
