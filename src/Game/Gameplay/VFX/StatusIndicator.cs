/*
 * Visual marker that follows a unit's stats object every frame once AttachTo has run. It removes
 * itself when that unit dies or when the unit's object is destroyed. Removal stops the visual
 * effect and destroys the marker three seconds later, so particles can fade out. With no effect
 * assigned, the marker is destroyed at once.
 */
using NorraVan.Game.Stats;
using UnityEngine;
using UnityEngine.VFX;

namespace NorraVan.Game.Gameplay.VFX
{
    public class StatusIndicator : MonoBehaviour
    {
        private UnitStats _attachedTo;
        private bool _attached;
        
        [SerializeField] private VisualEffect _visualEffect;
        
        public void AttachTo(UnitStats target)
        {
            _attached = true;
            _attachedTo = target;
            _attachedTo.OnDeath.AddListener(RemoveStatus);
        }

        private void LateUpdate()
        {
            if (!_attached)
            {
                return;
            }

            // Unity's overloaded boolean check also catches a target whose object has been
            // destroyed.
            if (!_attachedTo)
            {
                RemoveStatus();
                return;
            }
            
            transform.position = _attachedTo.transform.position;
        }

        public void RemoveStatus()
        {
            // Returns early when this marker has already been destroyed.
            if (!this)
            {
                return;
            }
            
            if (_visualEffect)
            {
                _visualEffect.Stop();
                Destroy(gameObject, 3.0f);
            }
            else
            {
                Destroy(gameObject);
            }
            
        }

        private void OnDestroy()
        {
            // Unsubscribes so that a later death event does not call back into a destroyed marker.
            if (_attachedTo)
            {
                _attachedTo.OnDeath.RemoveListener(RemoveStatus);
            }
        }
    }
}
