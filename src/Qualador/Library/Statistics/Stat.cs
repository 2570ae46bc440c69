using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Qualador.Library.Statistics
{
    /// <summary>
    /// A value built from a base value and modifiers: (base + Flat + Add) * (1 + PercentMultiply).
    /// Example: base 10 with Add 2 and PercentMultiply 0.3 gives 15.6. OnValueChange is raised
    /// with the new Value whenever the base or the modifiers change, or on Touch.
    /// </summary>
    [Serializable]
    public class Stat<TType>
    {
        [SerializeField] private TType _type;
        [SerializeField] private float _baseValue;
        [SerializeField] private List<StatModifier> _modifiers = new List<StatModifier>();

        public UnityEvent<float> OnValueChange = new UnityEvent<float>();

        public float BaseValue => _baseValue;

        public float Value
        {
            get
            {
                float added = 0f;
                float percent = 0f;
                foreach (var modifier in _modifiers)
                {
                    if (modifier.Type == StatModifierType.PercentMultiply)
                    {
                        percent += modifier.Value;
                    }
                    else
                    {
                        added += modifier.Value;
                    }
                }
                return (_baseValue + added) * (1f + percent);
            }
        }

        public Stat(TType type, float baseValue)
        {
            _type = type;
            _baseValue = baseValue;
        }

        public void UpdateBaseValue(float baseValue)
        {
            _baseValue = baseValue;
            Touch();
        }

        public void AddModifier(StatModifier modifier)
        {
            _modifiers.Add(modifier);
            Touch();
        }

        /// <summary>
        /// Removes that very instance; a modifier not on the stat changes nothing.
        /// </summary>
        public void RemoveModifier(StatModifier modifier)
        {
            if (_modifiers.Remove(modifier))
            {
                Touch();
            }
        }

        /// <summary>
        /// Raises OnValueChange with the current Value, e.g. after a modifier's UpdateValue.
        /// </summary>
        public void Touch()
        {
            OnValueChange.Invoke(Value);
        }
    }
}
