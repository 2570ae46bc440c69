/*
 * Channel asset, made from the Qualador Channel System Custom menu, that carries Objective items.
 */
using NorraVan.Game.Data.Objectives;
using UnityEngine;
using Qualador.Library.ChannelSystem.Channels;

namespace NorraVan.Game.ChannelSystem.Channels {
    [CreateAssetMenu(menuName = "Qualador/Channel System/Custom/Objective", fileName = "GameChannel_Objective")]
    public class ObjectiveChannel : BaseChannel<Objective> {
        public ObjectiveChannel() { }
    }
}
