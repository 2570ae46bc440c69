/*
 * Mirrors the unit's and the player's state into a NodeCanvas blackboard so a behaviour graph can
 * read it as named variables. Awake wires the unit's death and knockback events to the IsDead and
 * KnockBack flags. Update runs only while the unit is alive and rewrites every other flag each
 * frame: sight, attack range, player death, stun, attack readiness, patrol destination and one
 * availability flag per special ability.
 */
using NorraVan.Game.Combat;
using NorraVan.Game.Data;
using NorraVan.Game.Gameplay;
using NorraVan.Game.Indicator;
using NorraVan.Game.Level;
using NorraVan.Game.Player;
using NorraVan.Game.UI;
using NorraVan.Game.Utils;
using NodeCanvas.Framework;
using System.Linq;
using UnityEngine;

namespace NorraVan.Game.AI {
    public class AIAgent : MonoBehaviour {
        public Unit Unit => _unit;
        /// <summary>
        /// Null when the world state has no player avatar, so every player check below tests it
        /// before use.
        /// </summary>
        private PlayerAvatar PlayerAvatar => _worldState.PlayerAvatar;

        [SerializeField] private WorldState _worldState;
        [SerializeField] private Unit _unit;

        [SerializeField] private Blackboard _blackboard;

        // Variables set from outside
        public bool Brain_ReceivedHit;

        public DangerIndicator DangerIndicator;

        private void Awake() {
            _unit.Stats.OnDeath.AddListener(() => { _blackboard.SetVariableValue("IsDead", true); });

            _unit.StatusSystem.OnKnockedBack.AddListener(() => {
                // A knockback that arrives after death is dropped, so the graph never sees
                // KnockBack on a dead unit.
                if ( _unit.IsDead ) {
                    return;
                }

                _blackboard.SetVariableValue("KnockBack", true);
            });
        }

        private void UpdateBrain() {
            // Both range checks use strict less-than, so a player exactly at VisionRange or
            // AttackRange counts as out of reach; with no avatar, all three player flags are
            // false.
            var seePlayer = PlayerAvatar != null && Vector3.Distance(transform.position, PlayerAvatar.Position) < _unit.Stats.VisionRange.Value;
            var inRange = PlayerAvatar != null && Vector3.Distance(transform.position, PlayerAvatar.Position) < _unit.Stats.AttackRange.Value;
            var playerIsDead = PlayerAvatar != null && PlayerAvatar.IsDead;
            var isStunned = _unit.StatusSystem.IsStunned;
            var canPerformAttack = _unit.CombatSystem.IsReadyForAttack;
            var hasPatrolDest = _unit.PatrolSystem.HasPatrollingDestination;

            _blackboard.SetVariableValue("SeePlayer", seePlayer);
            _blackboard.SetVariableValue("InRange", inRange);
            _blackboard.SetVariableValue("PlayerIsDead", playerIsDead);
            _blackboard.SetVariableValue("CanPerformAttack", canPerformAttack);
            _blackboard.SetVariableValue("IsStunned", isStunned);
            _blackboard.SetVariableValue("HasPatrolDest", hasPatrolDest);

            // Writes one key per special ability, named "Can" plus the ability name, so an ability
            // called Dash sets CanDash from CombatSystem.CanUse.
            _unit.CombatSystem.SpecialAbilities.ForEach((s) => {
                _blackboard.SetVariableValue("Can" + s.Name, _unit.CombatSystem.CanUse(s));
            });
        }

        private void InformBrain() {
            Brain_ReceivedHit = true;
        }

        private void Update() {
            // Once the unit is dead, the blackboard keeps the last values it computed; only the
            // death listener's IsDead flag changes after that.
            if ( _unit.IsDead ) {
                return;
            }

            UpdateBrain();
        }
    }

    public class Brain {
    }
}
