// Stand-in for UnityEngine (Unity engine): Animator, AnimationClip, AnimationEvent, holding their values. Plain replacement so the game's code runs.
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Holds what the animation driver (the Animancer stand-in) gives it: deltaPosition is the root motion
    /// of the current frame, set by that driver before it sends OnAnimatorMove.
    /// </summary>
    public class Animator : Behaviour
    {
        public bool applyRootMotion;
        public Vector3 deltaPosition;
    }

    /// <summary>The host builds clips with their name, length and events: new AnimationClip("Swing", 0.8f, events).</summary>
    public class AnimationClip : Object
    {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];

        public AnimationClip() { }

        public AnimationClip(string name, float length, params AnimationEvent[] events)
        {
            this.name = name;
            this.length = length;
            this.events = events.OrderBy(e => e.time).ToArray();
        }

        public float averageDuration => length;
    }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
        public AnimatorClipInfo animatorClipInfo;

        public AnimationEvent() { }
        public AnimationEvent(string functionName, float time) { this.functionName = functionName; this.time = time; }
    }

    public struct AnimatorClipInfo
    {
        public float weight;
    }
}
