namespace Qualador.Library.ChannelSystem.Channels {
    /// <summary>
    /// Receives the values raised on a channel it is registered with.
    /// </summary>
    public interface IChannelListener<T> {
        void OnEventRaised(T item);
    }
}
