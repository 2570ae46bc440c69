/*
 * Plays FMOD one-shot sounds when a unit falls or is hit, choosing the event by the unit's
 * exterior material, and points the FMOD studio listener's attenuation at the player avatar. Start
 * attaches the avatar at once if the world state reports the player loaded, or else waits for the
 * world state's avatar-introduced event, so it does not matter whether this manager or the player
 * loads first.
 */
using FMODUnity;
using NorraVan.Game.AI;
using NorraVan.Game.Enums;
using NorraVan.Game.Player;
using NorraVan.Game.Utils;
using UnityEngine;

namespace NorraVan.Game.Managers
{
    public class AudioManager : Singleton<AudioManager>
    {
        /// <summary>
        /// The listener's attenuation object is set to the player avatar, so distance falloff is
        /// measured from the avatar rather than from the listener's own transform.
        /// </summary>
        [SerializeField] private StudioListener _studioListener;
        [SerializeField] private WorldState _worldState;
        
        /// <summary>
        /// These are per-material event references, and the fall and hit switches below map each
        /// exterior type to one of them.
        /// </summary>
        [SerializeField] private EventReference _fleshBodyFall;
        [SerializeField] private EventReference _woodBodyFall;
        [SerializeField] private EventReference _stoneBodyFall;
        [SerializeField] private EventReference _plateArmorBodyFall;
        [SerializeField] private EventReference _plantBodyFall;
        [SerializeField] private EventReference _fleshBodyHit;
        [SerializeField] private EventReference _woodBodyHit;
        [SerializeField] private EventReference _stoneBodyHit;
        [SerializeField] private EventReference _plateArmorBodyHit;
        [SerializeField] private EventReference _plantBodyHit;
        
        private void Start()
        {
            if (_worldState.IsPlayerLoaded)
            {
                OnPlayerLoaded(_worldState.PlayerAvatar);
            }
            else
            {
                _worldState.OnPlayerAvatarIntroduced.AddListener(OnPlayerLoaded);
            }
        }

        private void OnPlayerLoaded(PlayerAvatar playerAvatar)
        {
            _studioListener.SetAttenuationObject(playerAvatar.gameObject);
        }
        
        public void PlayBodyFall(Unit unit)
        {
            // Any exterior type that is not listed falls back to the flesh sound.
            EventReference fall = unit.ExteriorType switch
            {
                UnitExteriorType.Flesh => _fleshBodyFall,
                UnitExteriorType.Wood => _woodBodyFall,
                UnitExteriorType.Stone => _stoneBodyFall,
                UnitExteriorType.PlateArmor => _plateArmorBodyFall,
                UnitExteriorType.Plant => _plantBodyFall,
                _ => _fleshBodyFall
            };
            // The sound is played at the unit's position, so it is attenuated relative to the
            // avatar set in OnPlayerLoaded.
            RuntimeManager.PlayOneShot(fall, unit.Position);
        }
        
        public void PlayBodyHit(Unit unit)
        {
            EventReference hit = unit.ExteriorType switch
            {
                UnitExteriorType.Flesh => _fleshBodyHit,
                UnitExteriorType.Wood => _woodBodyHit,
                UnitExteriorType.Stone => _stoneBodyHit,
                UnitExteriorType.PlateArmor => _plateArmorBodyHit,
                UnitExteriorType.Plant => _plantBodyHit,
                _ => _fleshBodyHit
            };
            RuntimeManager.PlayOneShot(hit, unit.Position);
        }
    }
}
