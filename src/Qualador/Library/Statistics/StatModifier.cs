using System;
using UnityEngine;

namespace Qualador.Library.Statistics
{
    /// <summary>
    /// One change to a Stat. Kept by reference, so the same instance is what RemoveModifier takes
    /// away.
    /// </summary>
    [Serializable]
    public class StatModifier
    {
        [SerializeField] private StatModifierType _type;
        [SerializeField] private float _value;

        public StatModifierType Type => _type;
        public float Value => _value;

        public StatModifier(StatModifierType type, float value)
        {
            _type = type;
            _value = value;
        }

        /// <summary>
        /// Does not notify the stat; call Touch on it afterwards.
        /// </summary>
        public void UpdateValue(float value)
        {
            _value = value;
        }
    }
}
