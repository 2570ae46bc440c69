/*
 * Keeps the virtual camera's vertical follow offset in step with how far the furthest unit is from
 * the player. Each frame, Update first maps that distance linearly into the serialized Y range. If
 * the result differs from the current offset by more than 0.3, it restarts a smoothing timer. It
 * then lerps the transposer offset toward that target while the timer runs down.
 */
using Cinemachine;
using NorraVan.Game.AI;
using System.Linq;
using UnityEngine;

namespace NorraVan.Game.UI.Camera
{
    public class CameraController : MonoBehaviour
    {
        [SerializeField]
        private WorldState _worldState = null;
        [SerializeField]
        private CinemachineVirtualCamera _virtualCam = null;
        [SerializeField]
        private Vector2 _followOffsetYRange = new(0f, 1f);
        [SerializeField]
        private float _smoothTime = 1f;
        [SerializeField]
        private float _maxRange = 10f;

        private CinemachineTransposer _camTransposer;

        private float _followOffsetDiff;
        private float CurrentOffsetY => _camTransposer.m_FollowOffset.y;
        private float _desiredOffsetY = 0f;
        private float _smoothTimer = 0f;

        private void Awake()
        {
            // Width of the Y range, e.g. (0, 1) gives 1; it is cached once so
            // CalculateFollowOffset only has to scale it.
            _followOffsetDiff = _followOffsetYRange.y - _followOffsetYRange.x;
            _camTransposer = _virtualCam.GetCinemachineComponent<CinemachineTransposer>();
        }

        void Update()
        {
            CheckNewOffset();
            SetNewOffset();
        }

        private void CheckNewOffset()
        {
            var range = DistanceToFurthestEnemy();

            var newOffset = CalculateFollowOffset(range);

            if(System.Math.Abs(CurrentOffsetY - newOffset) > 0.3f)
            {
                _desiredOffsetY = newOffset;
                // The timer is refilled every frame the gap stays above 0.3, so t stays near
                // deltaTime over _smoothTime and the offset eases in by small steps until it is
                // within 0.3.
                _smoothTimer = _smoothTime;
            }
        }

        private void SetNewOffset()
        {
            if (_smoothTimer <= 0) return;

            _smoothTimer -= Time.deltaTime;

            var t = 1 - (_smoothTimer / _smoothTime);

            // X is fixed at 0 and Z at -4; only Y follows the computed value.
            _camTransposer.m_FollowOffset = new Vector3(0, Mathf.Lerp(CurrentOffsetY, _desiredOffsetY, t), -4);
        }

        private float DistanceToFurthestEnemy()
        {
            var furthest = _worldState.Units.OrderByDescending(u => u.DistanceToPlayer).FirstOrDefault();
            // With no units the distance is 0, which gives the bottom of the Y range.
            return furthest != null ? furthest.DistanceToPlayer : 0;
        }

        private float CalculateFollowOffset(float range)
        {
            // Example: with a range of (0, 1) and _maxRange 10, a unit 5 away gives t 0.5 and an
            // offset of 0.5.
            var t = range / _maxRange;
        
            return _followOffsetYRange.x + _followOffsetDiff * t;
        }
    }
}
