/*
 * Bit-flag helpers for UnitTag that test for contained bits or exact equality and return copies
 * with bits added or removed; the receiver variable keeps its value because the enum is passed by
 * value.
 */
namespace NorraVan.Game.Enums.Tags
{
    public static class UnitTagFlagsExtensions
    {
        /// <summary>
        /// Requires all bits of value to be present: with type = A|B, Has(A) is true and Has(A|C)
        /// is false, and zero is contained in anything.
        /// </summary>
        public static bool Has(this UnitTag type, UnitTag value) {
            try {
                return (type & value) == value;
            }
            catch {
                return false;
            }
        }

        public static bool Is(this UnitTag type, UnitTag value) {
            try {
                return type == value;
            }
            catch {
                return false;
            }
        }

        /// <summary>
        /// Combines with OR here and clears with AND NOT in Remove; failures in either surface as
        /// an ArgumentException around the caught one.
        /// </summary>
        public static UnitTag Add(this UnitTag type, UnitTag value) {
            try {
                return type | value;
            }
            catch (System.Exception ex) {
                throw new System.ArgumentException(
                    $"Could not append value from enumerated type '{typeof (UnitTag).Name}'.",
                    ex);
            }
        }

        public static UnitTag Remove(this UnitTag type, UnitTag value) {
            try {
                return type & ~value;
            }
            catch (System.Exception ex) {
                throw new System.ArgumentException(
                    $"Could not remove value from enumerated type '{typeof (UnitTag).Name}'.",
                    ex);
            }
        }
    }
}
