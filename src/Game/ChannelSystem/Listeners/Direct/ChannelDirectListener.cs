/*
 * Code-side channel listener that passes each raised item straight to the callback given at
 * construction, with no UnityEvent in between. The callback is stored once and cannot be replaced
 * afterwards.
 */
using Qualador.Library.ChannelSystem.Channels;
using NorraVan.Game.AI;
using NorraVan.Game.Combat;
using NorraVan.Game.Data;
using NorraVan.Game.Data.Objectives;
using NorraVan.Game.Level.Interactable;
using System;

namespace NorraVan.Game.ChannelSystem.Listeners.Direct {
    public abstract class ChannelDirectListener<T> : IChannelListener<T> {
        protected ChannelDirectListener(Action<T> callback) {
            _callback = callback;
        }

        private readonly Action<T> _callback;

        public void OnEventRaised(T item) {
            _callback(item);
        }
    }
}
