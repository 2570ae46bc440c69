/*
 * Fire trail that follows the player. Between Play and End it repeatedly drops a burning ground
 * VFX at the player's position. It also stretches its box collider between the spot where the
 * player stood at Play and where the player is now, so units inside take burn and fire damage.
 * After End the trail lingers for the ability duration and then destroys itself, while a dodge
 * destroys it at once. Both countdowns advance only through the Tick calls in Update.
 */
using NorraVan.Game.AI;
using NorraVan.Game.Combat;
using NorraVan.Game.Combat.Effects.Burn;
using NorraVan.Game.Data;
using NorraVan.Game.Gameplay.VFX;
using NorraVan.Game.Helpers;
using NorraVan.Game.Managers;
using NorraVan.Game.Player;
using NorraVan.Game.Utils;
using UnityEngine;

namespace NorraVan.Game.Gameplay.Environment
{
    public class BlazingTrailAreaEffect : AreaEffect
    {
        [SerializeField] private WorldState _worldState;
        [SerializeField] private AbilityStats _abilityStats;
        [SerializeField] private BurnEffectDefinition _burnEffectDefinition;
        [SerializeField] private BoxCollider _boxCollider;
        [SerializeField] private VFXObject _vfxObject;
        [SerializeField] private float _groundBurnInterval;

        private Vector3 _destination;

        private Countdown _durationCountdown;
        private Countdown _groundBurnCountdown;
        private VFXManager _vfxManager;
        private Vector3 _startPosition;
        private Vector3 _currentPosition;

        protected override void Initialize()
        {
            _vfxManager = Singleton<VFXManager>.Instance;
            // Duration counts only after End, while ground burns follow their own interval and
            // SpawnGroundBurn re-arms that countdown on each finish.
            _durationCountdown = new Countdown(_abilityStats.Duration);
            _groundBurnCountdown = new Countdown(_groundBurnInterval);
            _groundBurnCountdown.OnFinish.AddListener(SpawnGroundBurn);
            _durationCountdown.OnFinish.AddListener(Clear);
        }

        public override void Play()
        {
            _groundBurnCountdown.Start();
            // The start position anchors one end of the collider for the whole trail.
            _startPosition = _worldState.PlayerAvatar.Position;
        }

        public override void End()
        {
            _groundBurnCountdown.Stop();
            // The trail stays in place for the ability duration after the player stops, then Clear
            // destroys it.
            _durationCountdown.Start();
        }

        private void SpawnGroundBurn()
        {
            // Dodging ends the trail immediately, and returning here skips the restart, so no
            // further burns spawn.
            if (_worldState.PlayerAvatar.PlayerState == PlayerAnimationController.PlayerStates.Dodge)
            {
                Clear();
                return;
            }

            _vfxManager.CreateVFX(_vfxObject, new VFXSettings
            {
                Position = _worldState.PlayerAvatar.Position,
                TimeToLive = _abilityStats.Duration,
                PlayOnInstantiate = true
            });

            _currentPosition = _worldState.PlayerAvatar.Position;
            transform.LookAt(_currentPosition);
            // LookAt turns the local z axis toward the player, and the box is stretched along it.
            // With start (0,0,0) and the player at (0,0,6), the length is 6 and the centre is
            // world (0,0,3). The centre is converted to local space because BoxCollider.center is
            // local.
            _boxCollider.size = new Vector3(1, 1, Vector3.Distance(_currentPosition, _startPosition));
            _boxCollider.center = transform.InverseTransformPoint(Vector3.Lerp(_currentPosition, _startPosition, 0.5f));

            // Re-arming here makes ground burns repeat until End stops this countdown or a dodge
            // clears the trail.
            _groundBurnCountdown.Start();
        }

        private void Update()
        {
            _groundBurnCountdown.Tick();
            _durationCountdown.Tick();
        }

        public override void AffectUnit(Unit unit)
        {
            // Both the burn and the damage are credited to the player's stats as the source.
            unit.EffectsSystem.Apply(_burnEffectDefinition, _worldState.PlayerAvatar.Stats);
            _worldState.PlayerAvatar.Stats.DealDamage(unit, new Damage
            {
                Origin = "Blazing Trail",
                Value = _abilityStats.Damage,
                Type = DamageType.Fire
            });
        }

        public override void UnitLeave(Unit unit)
        {
        }

        /// <summary>
        /// Dead units are not affected.
        /// </summary>
        protected override bool CheckUnit(Unit unit)
        {
            return !unit.IsDead;
        }

        private void Clear()
        {
            Destroy(gameObject);
        }

        private void OnDrawGizmos()
        {
            Gizmos.DrawWireSphere(_currentPosition - _startPosition, 0.3f);
        }
    }
}
