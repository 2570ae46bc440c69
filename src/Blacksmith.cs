/*
 * Starts the forge clip on the Animancer component when the object starts, with no further
 * animation logic here.
 */
using Animancer;
using UnityEngine;

namespace NorraVan {
    public class Blacksmith : MonoBehaviour {
        [SerializeField]
        private AnimancerComponent _animancerComponent;
        [SerializeField]
        private AnimationClip _idle;
        [SerializeField]
        private AnimationClip _forge;

        private void Start() {
            _animancerComponent.Play(_forge);
        }

        private void Update() {
        }
    }
}
