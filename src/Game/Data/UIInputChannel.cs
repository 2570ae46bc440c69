/*
 * Shared asset whose events let input handling broadcast UI move, select and cancel to any
 * subscribers.
 */
using UnityEngine;
using UnityEngine.Events;

namespace NorraVan.Game.Data {
    [CreateAssetMenu(menuName = "Game/Data/UIInput")]
    public class UIInputChannel : ScriptableObject {
        /// <summary>
        /// Readonly fields keep the events from being replaced, so subscribers stay attached.
        /// </summary>
        public readonly UnityEvent<Vector2> OnMove = new();
        public readonly UnityEvent OnSelect = new();
        public readonly UnityEvent OnCancel = new();
    }
}
