/*
 * Direct listener fixed to Unit items; it only passes its callback to the base.
 */
using System;
using NorraVan.Game.AI;

namespace NorraVan.Game.ChannelSystem.Listeners.Direct {
    public class UnitChannelDirectListener : ChannelDirectListener<Unit> {
        public UnitChannelDirectListener(Action<Unit> callback) : base(callback) { }
    }
}
