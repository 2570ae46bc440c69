/*
 * Channel asset, made from the Qualador Channel System Custom menu, that carries ObjectiveValue
 * items.
 */
using NorraVan.Game.ChannelSystem.Types;
using UnityEngine;
using Qualador.Library.ChannelSystem.Channels;

namespace NorraVan.Game.ChannelSystem.Channels {
    [CreateAssetMenu(menuName = "Qualador/Channel System/Custom/Objective Value", fileName = "GameChannel_ObjectiveValue")]
    public class ObjectiveValueChannel : BaseChannel<ObjectiveValue> {
        public ObjectiveValueChannel() { }
    }
}
