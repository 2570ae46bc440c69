/*
 * Reparents the object under the VFX manager's container, then copies the target's position every
 * LateUpdate, so it follows position but not rotation or scale. It does nothing until AttachTo is
 * called.
 */
using NorraVan.Game.Managers;
using NorraVan.Game.Utils;
using UnityEngine;

namespace NorraVan {
    public class DetachedFollowingObject : MonoBehaviour {
        private Transform _attachedTo;

        private bool _attached;

        public bool IsAttached => _attached;

        public void AttachTo(Transform target) {
            _attached = true;
            _attachedTo = target;
            transform.parent = Singleton<VFXManager>.Instance.Container;
        }

        private void LateUpdate() {
            if (!_attached) {
                return;
            }
            transform.position = _attachedTo.transform.position;
        }
    }
}
