/*
 * Groups particle systems and visual effects into components, each tagged with an action that
 * decides what happens at spawn, on Play and at disposal. Awake starts the components tagged Play
 * and stops every other component. Play restarts only the Play components, and Stop halts them
 * all. Dispose ends the object's life: components tagged Dispose start playing, all others are
 * stopped and their objects destroyed after their own dispose time, and the whole object is
 * destroyed after a fixed delay.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.VFX;

namespace NorraVan.Game.Gameplay.VFX
{
    public class VFXObject : MonoBehaviour
    {
        [SerializeField] private List<VFXObjectComponent> _components;
        [SerializeField] private float _timeToDestroy = 2f;

        private void Awake()
        {

            _components.ForEach(c =>
            {
                if (c.PlayAction == VFXObjectPlayAction.Play)
                {
                    PlayComponent(c);
                }
                else
                {
                    StopComponent(c);
                }
            });
        }

        private void PlayComponent(VFXObjectComponent component)
        {
            if (null != component.ParticleSystem)
            {
                component.ParticleSystem.Play();
            }
            
            if (null != component.VisualEffect)
            {
                component.VisualEffect.Play();
            }
        }

        private void StopComponent(VFXObjectComponent component)
        {
            if (null != component.ParticleSystem)
            {
                component.ParticleSystem.Stop();
            }
            
            if (null != component.VisualEffect)
            {
                component.VisualEffect.Stop();
            }
        }

        private void DestroyComponent(VFXObjectComponent component)
        {
            if (null != component.ParticleSystem)
            {
                // Each component's object gets its own delay, so with a dispose time of 1 a
                // component vanishes one second after Dispose.
                Destroy(component.ParticleSystem.gameObject, component.DisposeTime);
            }
            
            if (null != component.VisualEffect)
            {
                Destroy(component.VisualEffect.gameObject, component.DisposeTime);
            }
        }

        public void Play()
        {
            _components.ForEach(c =>
            {
                if (c.PlayAction == VFXObjectPlayAction.Play)
                {
                    PlayComponent(c);
                }
            });
        }

        public void Stop()
        {
            _components.ForEach(StopComponent);
        }

        public void DelayedDispose(float disposeAfterTime)
        {
            // Calls Dispose by its name as a string, so renaming Dispose means this delayed call
            // no longer finds it.
            Invoke("Dispose", disposeAfterTime);
        }
        
        public void Dispose()
        {
            _components.ForEach(c =>
            {
                if (c.PlayAction == VFXObjectPlayAction.Dispose)
                {
                    PlayComponent(c);
                }
                else
                {
                    StopComponent(c);
                    DestroyComponent(c);
                }
            });
            
            // The root is destroyed after _timeToDestroy seconds, which defaults to 2, regardless
            // of each component's dispose time.
            Destroy(gameObject, _timeToDestroy);
        }

        /// <summary>
        /// Returns false when any component's dispose time exceeds the given lifetime; for example,
        /// dispose times 1 and 3 against a lifetime of 2 give false.
        /// </summary>
        private bool CorrectDestroyTimes(float totalTimeToLive)
        {
            if (_components.Any(v => v.DisposeTime > totalTimeToLive))
            {
                return false;
            }

            return true;
        }
    }
}
