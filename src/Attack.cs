using FMODUnity;
using UnityEngine;

namespace NorraVan {
    /// <summary>
    /// One step of a melee combo. The windows are ranges of normalised clip time (0 start, 1 end,
    /// ComboSystem.Delta): damage lands inside DamageWindow, the next attack can be chained inside
    /// ComboWindow, and the combo resets once both windows have passed.
    /// </summary>
    [CreateAssetMenu(menuName = "Game/Data/Attack")]
    public class Attack : ScriptableObject {
        [SerializeField] private AnimationClip _clip;
        [SerializeField] private float _animationSpeed = 1f;
        [SerializeField] private bool _rootMotion;
        [SerializeField] private float _knockBackForce;
        [SerializeField] private Attack _nextAttack;
        [SerializeField] private EventReference _swordSwing;
        [SerializeField] private Vector2 _damageWindow;
        [SerializeField] private Vector2 _comboWindow;

        public AnimationClip Clip => _clip;
        public float AnimationSpeed => _animationSpeed;
        public bool RootMotion => _rootMotion;
        public float KnockBackForce => _knockBackForce;
        public Attack NextAttack => _nextAttack;
        public EventReference SwordSwing => _swordSwing;
        public Vector2 DamageWindow => _damageWindow;
        public Vector2 ComboWindow => _comboWindow;

        public bool CanDamage(float delta) => delta >= _damageWindow.x && delta <= _damageWindow.y;

        public bool CanMoveToNextSequence(float delta) => delta >= _comboWindow.x && delta <= _comboWindow.y;

        /// <summary>
        /// Example: DamageWindow 0.3:0.5 and ComboWindow 0.4:0.8 reset after 0.8.
        /// </summary>
        public bool ShouldResetSequence(float delta) => delta > Mathf.Max(_damageWindow.y, _comboWindow.y);
    }
}
