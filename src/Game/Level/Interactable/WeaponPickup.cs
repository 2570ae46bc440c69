/*
 * Floating weapon pickup. Awake starts two endless tweens: a two-second up-and-down bob of half a
 * unit and a steady full turn every two seconds. Equip gives the weapon to the player reference
 * held by the base class and announces itself through OnEquip.
 */
using DG.Tweening;
using NorraVan.Game.Data;
using UnityEngine;
using UnityEngine.Events;

namespace NorraVan.Game.Level.Interactable
{
    public class WeaponPickup : Interactable
    {
        [SerializeField] private Weapon _weapon;
        [SerializeField] private Transform _rotator;
        
        public Weapon Weapon => _weapon;
        public UnityEvent<WeaponPickup> OnEquip = new ();

        private void Awake()
        {
            _rotator.DOMove(_rotator.position + new Vector3(0, 0.5f, 0), 2f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
            _rotator.DORotate(new Vector3(0,360,0), 2f, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
        }

        public void Equip()
        {
            _player.SetWeapon(_weapon);
            OnEquip.Invoke(this);
        }

        /// <summary>
        /// Interaction does nothing here; equipping happens only through Equip.
        /// </summary>
        protected override void Handle()
        {
            
        }
    }
}
