/*
 * Spawns visual effects under a single scene container, with one CreateVFX overload per effect
 * type. Each overload instantiates at settings.Position, may start the effect, then passes it to
 * HandleNewEffect. That method schedules destruction after TimeToLive, applies a non-zero Scale
 * and reparents the effect. Helpers build hit and dash effects on top of these, and status
 * indicators are chosen by enum from five serialized prefabs.
 */
using System;
using MoreMountains.Feedbacks;
using NorraVan.Game.AI;
using NorraVan.Game.ChannelSystem.Types;
using NorraVan.Game.Gameplay;
using NorraVan.Game.Gameplay.Environment;
using NorraVan.Game.Gameplay.VFX;
using NorraVan.Game.Utils;
using UnityEngine;
using UnityEngine.VFX;

namespace NorraVan.Game.Managers
{
    public class VFXManager : Singleton<VFXManager>
    {
        private GameObject _vfxContainer;
        
        [SerializeField] private StatusIndicator _burnVFX;
        [SerializeField] private StatusIndicator _conduitVFX;
        [SerializeField] private StatusIndicator _healVFX;
        [SerializeField] private StatusIndicator _bleedVFX;
        [SerializeField] private StatusIndicator _stunVFX;

        [SerializeField] private GameObject _hit;

        [SerializeField] private WorldState _worldState;
        [SerializeField] private DetachedFollowingObject _dash;
        [SerializeField] private GameObject _dashTrail;

        public Transform Container => _vfxContainer.transform;
        
        /// <summary>
        /// The container is created in Start, so CreateVFX calls need Start to have run first.
        /// </summary>
        private void Start()
        {
            _vfxContainer = new GameObject("---VFX Container---");
        }

        public void AddHitEffect(UnitPosition hit)
        {
            // The GameObject overload never plays anything. The hit prefab is destroyed after 3
            // seconds and turned to face along the hit direction.
            CreateVFX(_hit, new VFXSettings()
                {
                    Position = hit.Position,
                    TimeToLive = 3f
                })
                .transform.rotation = Quaternion.LookRotation(hit.Direction);
        }

        public void CreateDashVFX()
        {
            // The dash effect is parented to the player so it moves with them. The trail below
            // instead stays in the VFX container where the dash began, and both are removed after
            // 2 seconds.
            var dashVFX = Instantiate(_dash, _worldState.PlayerAvatar.transform);
            dashVFX.transform.rotation = _worldState.PlayerAvatar.transform.rotation;
            Destroy(dashVFX.gameObject, 2f);

            CreateVFX(_dashTrail, new VFXSettings()
            {
                TimeToLive = 2f,
                Position = _worldState.PlayerAvatar.transform.position
            }).transform.rotation = _worldState.PlayerAvatar.transform.rotation;
        }

        public GameObject CreateVFX(GameObject prefab, VFXSettings settings)
        {
            var newObject = Instantiate(prefab, settings.Position, Quaternion.identity);
            HandleNewEffect(newObject, settings);

            return newObject;
        }
        
        public AreaEffect CreateVFX(AreaEffect prefab, VFXSettings settings)
        {
            var newObject = Instantiate(prefab, settings.Position, Quaternion.identity);

            // The AreaEffect, VisualEffect, ParticleSystem, MMF_Player and VFXObject overloads
            // check PlayOnInstantiate; the GameObject and StatusIndicator overloads ignore it.
            if (settings.PlayOnInstantiate)
            {
                newObject.Play();
            }
            
            HandleNewEffect(newObject.gameObject, settings);

            return newObject;
        }

        public VisualEffect CreateVFX(VisualEffect prefab, VFXSettings settings)
        {
            var newObject = Instantiate(prefab, settings.Position, Quaternion.identity);

            if (settings.PlayOnInstantiate)
            {
                newObject.Play();
            }

            HandleNewEffect(newObject.gameObject, settings);

            return newObject;
        }

        public ParticleSystem CreateVFX(ParticleSystem prefab, VFXSettings settings)
        {
            var newObject = Instantiate(prefab, settings.Position, Quaternion.identity);

            if (settings.PlayOnInstantiate)
            {
                newObject.Play();
            }

            HandleNewEffect(newObject.gameObject, settings);

            return newObject;
        }

        public MMF_Player CreateVFX(MMF_Player prefab, VFXSettings settings)
        {
            var newObject = Instantiate(prefab, settings.Position, Quaternion.identity);

            if (settings.PlayOnInstantiate)
            {
                newObject.PlayFeedbacks();
            }

            HandleNewEffect(newObject.gameObject, settings);

            return newObject;
        }

        public StatusIndicator CreateVFX(StatusIndicatorVFX status, VFXSettings settings)
        {
            // Status indicators are only timed, scaled and parented here; they are not played.
            var newObject = Instantiate(GetStatusIndicatorPrefab(status), settings.Position, Quaternion.identity);
            HandleNewEffect(newObject.gameObject, settings);

            return newObject;
        }
        
        public VFXObject CreateVFX(VFXObject vfxObject, VFXSettings settings)
        {
            var newObject = Instantiate(vfxObject, settings.Position, Quaternion.identity);

            // A VFXObject gets its own timed disposal, and TimeToLive is then zeroed so
            // HandleNewEffect does not also Destroy it. With TimeToLive 2, only DelayedDispose(2)
            // is scheduled.
            if (settings.TimeToLive > 0f)
            {
                newObject.DelayedDispose(settings.TimeToLive);
                settings.TimeToLive = 0;
            }

            if (settings.PlayOnInstantiate)
            {
                newObject.Play();
            }

            HandleNewEffect(newObject.gameObject, settings);

            return newObject;
        }

        private StatusIndicator GetStatusIndicatorPrefab(StatusIndicatorVFX status)
        {
            StatusIndicator statusIndicator;
            
            switch (status)
            {
                case StatusIndicatorVFX.Burn:
                    statusIndicator = _burnVFX;
                    break;
                case StatusIndicatorVFX.Conduit:
                    statusIndicator = _conduitVFX;
                    break;
                case StatusIndicatorVFX.Heal:
                    statusIndicator = _healVFX;
                    break;
                case StatusIndicatorVFX.Bleed:
                    statusIndicator = _bleedVFX;
                    break;
                case StatusIndicatorVFX.Stun:
                    statusIndicator = _stunVFX;
                    break;
                default:
                    // Enum values without a mapped prefab throw rather than spawning nothing.
                    throw new ArgumentOutOfRangeException(nameof(status), status, null);
            }

            return statusIndicator;
        }

        private void HandleNewEffect(GameObject newObject, VFXSettings settings)
        {
            // A TimeToLive of 0 or less leaves the object alive until something else destroys it.
            if (settings.TimeToLive > 0f)
            {
                Destroy(newObject, settings.TimeToLive);
            }

            // A zero Scale means the prefab keeps its own scale, so settings that never set Scale
            // leave it unchanged.
            if (settings.Scale != Vector3.zero)
            {
                newObject.transform.localScale = settings.Scale;
            }
            
            AttachToContainer(newObject.transform);
        }

        /// <summary>
        /// Setting parent keeps the world position and rotation set at instantiation.
        /// </summary>
        private void AttachToContainer(Transform effect) 
            => effect.parent = _vfxContainer.transform;
    }
}
