// Stand-in for Animancer: states advance each frame at their Speed, fire clip events and end events, and give the Animator its root motion. Plain replacement so the game's code runs.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Animancer
{
    public enum FadeMode
    {
        FixedSpeed
    }

    /// <summary>
    /// Plays one state at a time (fades are instant). Playing the state that is already playing keeps
    /// its time; playing another stops the old one (its time back to 0). Each frame the playing state
    /// advances, its clip's events are sent by name to the Animator's object (with the AnimationEvent
    /// to methods taking one), its end event is called
    /// every frame once its time is past, and then the Animator gets deltaPosition and OnAnimatorMove.
    /// </summary>
    public class AnimancerComponent : MonoBehaviour
    {
        [SerializeField] private Animator _animator;

        /// <summary>Root-motion speed (units a second at Speed 1): a 2D mixer moves by its Parameter times
        /// this, a clip played while Animator.applyRootMotion is on moves forward at it.</summary>
        public float RootMotionSpeed = 2f;

        private readonly List<ClipState> _clipStates = new();

        public StateDictionary States { get; } = new();

        public Animator Animator => _animator != null ? _animator : _animator = GetComponent<Animator>();

        public AnimancerState Play(AnimationClip clip, float fadeDuration = 0f, FadeMode mode = FadeMode.FixedSpeed)
        {
            ClipState state = _clipStates.Find(s => s.Clip == clip);
            if (state == null)
                _clipStates.Add(state = new ClipState(clip));
            return Play(state);
        }

        public AnimancerState Play(ITransition transition, float fadeDuration = 0f, FadeMode mode = FadeMode.FixedSpeed)
            => Play(transition.CreateState());

        private AnimancerState Play(AnimancerState state)
        {
            if (States.Current != state)
                States.Current?.Stop();
            States.Current = state;
            state.IsPlaying = true;
            state.Events.Clear();
            return state;
        }

        private void OnEnable() => Engine.Ticked += Tick;

        private void OnDisable() => Engine.Ticked -= Tick;

        private void Tick()
        {
            try
            {
                Animator animator = Animator;
                AnimancerState state = States.Current;
                Vector3 velocity = Vector3.zero;
                if (state != null && state.IsPlaying)
                {
                    velocity = state.RootVelocity(RootMotionSpeed, animator != null && animator.applyRootMotion) * state.Speed;
                    state.Advance(Time.deltaTime, this, animator != null ? animator.gameObject : gameObject);
                }
                if (animator == null || !animator.isActiveAndEnabled)
                    return;
                animator.deltaPosition = animator.transform.rotation * velocity * Time.deltaTime;
                Engine.SendMessageToAll(animator.gameObject, "OnAnimatorMove");
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public sealed class StateDictionary
        {
            public AnimancerState Current { get; internal set; }
        }
    }

    public abstract class AnimancerState
    {
        public float Speed = 1f;
        public float NormalizedTime;

        public bool IsPlaying { get; internal set; }
        public AnimancerEvent.Sequence Events { get; } = new();

        /// <summary>The clip being shown; for a mixer, its child nearest the Parameter.</summary>
        public abstract AnimationClip Clip { get; }

        public float Length => Clip != null ? Clip.length : 0f;

        internal virtual bool Looping => false;

        internal virtual Vector3 RootVelocity(float speed, bool applyRootMotion) => applyRootMotion ? Vector3.forward * speed : Vector3.zero;

        public void Stop()
        {
            IsPlaying = false;
            NormalizedTime = 0f;
        }

        internal void Advance(float deltaTime, AnimancerComponent owner, GameObject receiver)
        {
            AnimationClip clip = Clip;
            float from = NormalizedTime;
            if (Length > 0f)
                NormalizedTime += deltaTime * Speed / Length;
            else if (!Looping)
                NormalizedTime = 1f;
            float to = NormalizedTime;

            if (clip != null && clip.length > 0f)
            {
                foreach (AnimationEvent animationEvent in clip.events)
                {
                    float at = animationEvent.time / clip.length;
                    int times = Looping ? Mathf.CeilToInt(to - at) - Mathf.CeilToInt(from - at) : from <= at && at < to ? 1 : 0;
                    for (int i = 0; i < times && IsCurrent(owner); i++)
                        Engine.SendMessageToAll(receiver, animationEvent.functionName, animationEvent);
                }
            }

            AnimancerEvent end = Events.EndEvent;
            if (end.callback != null && IsCurrent(owner) && NormalizedTime >= (float.IsNaN(end.normalizedTime) ? 1f : end.normalizedTime))
                end.callback();
        }

        private bool IsCurrent(AnimancerComponent owner) => owner != null && owner.States.Current == this && IsPlaying;
    }

    public class ClipState : AnimancerState
    {
        private readonly AnimationClip _clip;

        public ClipState(AnimationClip clip)
        {
            _clip = clip;
        }

        public override AnimationClip Clip => _clip;
    }

    /// <summary>A looping blend of clips placed at thresholds, driven by its Parameter.</summary>
    public abstract class MixerState<TParameter> : AnimancerState
    {
        public TParameter Parameter;

        internal AnimationClip[] Animations;
        internal TParameter[] Thresholds;

        internal override bool Looping => true;

        public override AnimationClip Clip
        {
            get
            {
                AnimationClip nearest = null;
                float best = float.MaxValue;
                for (int i = 0; Animations != null && i < Animations.Length && i < Thresholds.Length; i++)
                {
                    float distance = Distance(Thresholds[i], Parameter);
                    if (distance < best)
                    {
                        best = distance;
                        nearest = Animations[i];
                    }
                }
                return nearest;
            }
        }

        protected abstract float Distance(TParameter a, TParameter b);
    }

    public class LinearMixerState : MixerState<float>
    {
        protected override float Distance(float a, float b) => Math.Abs(a - b);

        internal override Vector3 RootVelocity(float speed, bool applyRootMotion) => Vector3.zero;
    }

    /// <summary>A 2D mixer; Parameter x is sideways (right), y is forward, relative to the character.</summary>
    public class DirectionalMixerState : MixerState<Vector2>
    {
        protected override float Distance(Vector2 a, Vector2 b) => Vector2.Distance(a, b);

        internal override Vector3 RootVelocity(float speed, bool applyRootMotion) => new Vector3(Parameter.x, 0f, Parameter.y) * speed;
    }

    public interface ITransition
    {
        AnimancerState CreateState();
    }

    /// <summary>Clips and their thresholds, set by content; State is created the first time it is played.</summary>
    [Serializable]
    public abstract class MixerTransition<TState, TParameter> : ITransition where TState : MixerState<TParameter>, new()
    {
        public AnimationClip[] Animations = new AnimationClip[0];
        public TParameter[] Thresholds = new TParameter[0];

        public TState State { get; private set; }

        public AnimancerState CreateState()
            => State ??= new TState { Animations = Animations, Thresholds = Thresholds };
    }

    public static class LinearMixerTransitionAsset
    {
        [Serializable]
        public class UnShared : MixerTransition<LinearMixerState, float>
        {
        }
    }

    public static class MixerTransition2DAsset
    {
        [Serializable]
        public class UnShared : MixerTransition<DirectionalMixerState, Vector2>
        {
        }
    }

    public struct AnimancerEvent
    {
        public float normalizedTime;
        public Action callback;

        public AnimancerEvent(float normalizedTime, Action callback)
        {
            this.normalizedTime = normalizedTime;
            this.callback = callback;
        }

        /// <summary>Cleared each time its state is played. OnEnd is the end event's callback (at the end, 1, unless EndEvent says otherwise).</summary>
        public sealed class Sequence
        {
            public AnimancerEvent EndEvent = new(float.NaN, null);

            public Action OnEnd
            {
                get => EndEvent.callback;
                set => EndEvent.callback = value;
            }

            internal void Clear() => EndEvent = new AnimancerEvent(float.NaN, null);
        }
    }
}
