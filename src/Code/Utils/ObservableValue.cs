using UnityEngine.Events;

namespace Code.Utils {
    /// <summary>
    /// Holds a value and raises OnValueChanged on every set, even when the value is the same.
    /// IsSet is false until a value is set, and false again after setting null.
    /// </summary>
    public class ObservableValue<T> {
        private T _value;

        public readonly UnityEvent<T> OnValueChanged = new UnityEvent<T>();

        public bool IsSet { get; private set; }

        public T Value {
            get => _value;
            set {
                _value = value;
                IsSet = value != null;
                OnValueChanged.Invoke(value);
            }
        }
    }
}
