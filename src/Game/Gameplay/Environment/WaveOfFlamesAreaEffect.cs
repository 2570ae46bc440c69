/*
 * Wave of fire cast in the player's aim direction. Play turns the player and this object toward
 * the aim, fixes a destination at the talent's range ahead and starts a duration countdown. Each
 * frame, Update slides the trail and the box collider along the line between that destination and
 * this object. Units the collider reaches get burn, knockback and fire damage, and when the
 * countdown ends the trail is hidden and an end feedback plays.
 */
using MoreMountains.Feedbacks;
using NorraVan.Game.AI;
using NorraVan.Game.Combat;
using NorraVan.Game.Combat.Effects.Burn;
using NorraVan.Game.Data;
using NorraVan.Game.Helpers;
using UnityEngine;

namespace NorraVan.Game.Gameplay.Environment
{
    public class WaveOfFlamesAreaEffect : AreaEffect
    {
        [SerializeField] private MMFeedbacks _startFeedback;
        [SerializeField] private MMFeedbacks _endFeedback;
        [SerializeField] private WorldState _worldState;
        [SerializeField] private TalentDefinition _waveOfFlamesTalent;
        [SerializeField] private BurnEffectDefinition _burnEffectDefinition;
        [SerializeField] private BoxCollider _boxCollider;
        [SerializeField] private GameObject _trailObject;

        private float _knockbackForce;
        
        private Vector3 _destination;

        private Countdown _durationCountdown;

        private AbilityStats _abilityStats => _waveOfFlamesTalent.Stats;
        
        protected override void Initialize()
        {
            _durationCountdown = new Countdown(duration: _abilityStats.Duration);
            // The knockback force is read once, from the custom stat named KnockbackForce in the
            // talent's stats.
            _knockbackForce = _abilityStats.Get("KnockbackForce");
        }

        public override void Play()
        {
            Vector2 playerAim = _worldState.PlayerAvatar.AimSystem.AimData.Direction;
            // The 2D aim maps onto the ground plane as (x, 0, y) and is added to the player's
            // position, giving a point to look at; only its direction matters, not its distance.
            Vector3 destination = _worldState.PlayerAvatar.Position + new Vector3(playerAim.x, 0f, playerAim.y);
            
            _worldState.PlayerAvatar.transform.LookAt(destination);
            transform.LookAt(destination);
            // The wave's end point uses this object's own position and forward: at (0,0,0) facing
            // +z with Range 8, it is (0,0,8).
            _destination = transform.position + transform.forward * _abilityStats.Range;
            
            _startFeedback.PlayFeedbacks();
            _durationCountdown.Start();
            _durationCountdown.OnFinish.AddListener(End);
        }

        public override void End()
        {
            _trailObject.SetActive(false);
            _endFeedback.PlayFeedbacks();
        }

        private void Update()
        {
            _durationCountdown.Tick();
            
            // Lerps from _destination toward this object by Progress: 0 puts the trail at the
            // destination, 1 at this object, and 0.5 halfway between.
            Vector3 trailPosition = Vector3.Lerp(_destination, transform.position, _durationCountdown.Progress);
            _trailObject.transform.position = trailPosition;
            // BoxCollider.center is local, so the trail's world position is converted first, which
            // keeps the hit area on the trail.
            _boxCollider.center = transform.InverseTransformPoint(trailPosition);
        }

        public override void AffectUnit(Unit unit)
        {
            unit.EffectsSystem.Apply(_burnEffectDefinition, _worldState.PlayerAvatar.Stats);
            // Burn, knockback and damage are all applied on each entry, with the player's stats as
            // the damage source.
            unit.StatusSystem.Knockback(force: _knockbackForce);
            _worldState.PlayerAvatar.Stats.DealDamage(unit, new Damage
            {
                Origin = _waveOfFlamesTalent.DisplayName,
                Value = _abilityStats.Damage,
                Type = DamageType.Fire
            });
        }

        public override void UnitLeave(Unit unit)
        {
        }

        protected override bool CheckUnit(Unit unit)
        {
            return !unit.IsDead;
        }

        /// <summary>
        /// Editor markers: yellow at the destination, and red at the collider centre value as
        /// given.
        /// </summary>
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(_destination, 0.3f);
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(_boxCollider.center, 0.3f);
        }
    }
}
