// Stand-in for UnityEngine.VFX (Unity Visual Effect Graph): VisualEffect holding its play state and last event. Plain replacement so the game's code runs.
namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        public bool isPlaying { get; private set; }
        public string lastEvent { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void SendEvent(string eventName) => lastEvent = eventName;
    }
}
