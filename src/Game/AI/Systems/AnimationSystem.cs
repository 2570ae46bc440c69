/*
 * Drives a unit's animations through Animancer, using a linear mixer that blends movement by the
 * move system's velocity and single clips for attacks, death, hits, anticipation and stun. Clips
 * started through Play, PlayDeath and PlayHit clear LastAnimationEnded and set it again from their
 * end event, which also raises OnAnimationEnd. Tasks poll that flag to know when an action is
 * over. Each InternalPlay overload records the state it started as the current animation state.
 */
using Animancer;
using System.Linq;
using NorraVan.Game.AI.Systems;
using NorraVan.Game.Data;
using UnityEngine;
using UnityEngine.Events;

namespace NorraVan.Game.AI.Systems
{
    public class AnimationSystem : UnitSystem
    {
        [SerializeField]
        private AnimancerComponent _animancer;

        [SerializeField]
        private UnitAnimationEventReceiver _eventReceiver;

        [SerializeField]
        private LinearMixerTransitionAsset.UnShared _mixer;

        [SerializeField]
        private AnimationClip _death;

        [SerializeField]
        private AnimationClip _hit;

        [SerializeField]
        private AnimationClip _anticipate;

        [SerializeField]
        private AnimationClip _stun;

        /// <summary>
        /// The last state started through an InternalPlay overload; the mixer overload stops it
        /// before returning to movement.
        /// </summary>
        private AnimancerState _currentAnimationState;

        private AnimancerState _movementState;

        public UnityEvent OnAnimationEnd = new UnityEvent();
        public UnityEvent OnDealDamage = new UnityEvent();

        public bool LastAnimationEnded { get; private set; } = true;

        public AnimancerState CurrentState => _animancer.States.Current;

       
        public override void Initialize()
        {
            // Playing the unshared mixer transition creates the state that Update later writes
            // into through _mixer.State.
            _movementState = _animancer.Play(_mixer);
        }

        private AnimancerState InternalPlay(ITransition mixer)
        {
            // Stops the previously recorded state, then plays the serialized movement mixer and
            // records it as current.
            _currentAnimationState?.Stop();
            _movementState = _animancer.Play(_mixer);
            _currentAnimationState = _movementState;
            return _movementState;
        }

        private AnimancerState InternalPlay(AnimationClip clip)
        {
            AnimancerState state = _animancer.Play(clip);
            _currentAnimationState = state;
            return state;
        }

        private AnimancerState InternalPlay(AnimationClip clip, float fadeDuration)
        {
            // Cross-fades over fadeDuration seconds; FixedSpeed keeps the fade rate constant, so a
            // state that is already partly faded in finishes sooner.
            AnimancerState state = _animancer.Play(clip, fadeDuration, FadeMode.FixedSpeed);
            _currentAnimationState = state;
            return state;
        }

        private void Update()
        {
            // Feeds velocity into the mixer every frame, also while another clip plays, so the
            // blend matches the unit's speed when movement resumes.
            _mixer.State.Parameter = _unit.MoveSystem.Velocity;
        }

        public AnimancerState Play(AnimationClip clip)
        {
            AnimancerState state = InternalPlay(clip);
            LastAnimationEnded = false;
            // Assigning OnEnd replaces any end callback the reused state had, so EndAnimation is
            // the one that runs when the clip finishes.
            state.Events.OnEnd = EndAnimation;
            return state;
        }

        public AnimancerState Play(UnitBaseAttack attack)
        {
            _eventReceiver.AttackStarted();
            return Play(attack.Clip);
        }

        public void PlayMovement()
        {
            InternalPlay(_mixer);
        }

        public void PlayDeath()
        {
            AnimancerState state = InternalPlay(_death);
            LastAnimationEnded = false;
            state.Events.OnEnd = EndAnimation;
        }

        public void PlayHit()
        {
            AnimancerState state = InternalPlay(_hit);
            LastAnimationEnded = false;
            state.Events.OnEnd = EndAnimation;
        }

        public void PlayAnticipate()
        {
            // Anticipation and stun neither clear LastAnimationEnded nor attach an end callback,
            // so a task polling the flag sees its previous value; the speed is reset to 1 on the
            // state.
            InternalPlay(_anticipate).Speed = 1f;
        }

        public void PlayStun()
        {
            InternalPlay(_stun).Speed = 1f;
        }

        private void EndAnimation()
        {
            // Set before listeners run, so any listener checking LastAnimationEnded already sees
            // true.
            LastAnimationEnded = true;
            OnAnimationEnd.Invoke();
        }


        private bool HasProperAnimationEvent(AnimationClip clip)
        {
            return clip.events.Any(e => e.functionName == "BodyFall");
        }
    }
}
