/*
 * Bit-flag helpers for TalentTag: test for all given bits or for exact equality, and return new
 * values with bits set or cleared. Because enums are passed by value, none of them changes the
 * variable they are called on.
 */
namespace NorraVan.Game.Enums.Tags
{
    public static class TalentTagFlagsExtensions
    {
        /// <summary>
        /// True when every bit of value is set in type: A|B has A but not A|C. A value of zero
        /// always passes.
        /// </summary>
        public static bool Has(this TalentTag type, TalentTag value) {
            try {
                return (type & value) == value;
            }
            catch {
                return false;
            }
        }

        public static bool Is(this TalentTag type, TalentTag value) {
            try {
                return type == value;
            }
            catch {
                return false;
            }
        }

        /// <summary>
        /// Add sets the bits with OR and Remove clears them with AND NOT; any exception is rethrown
        /// as an ArgumentException that wraps it.
        /// </summary>
        public static TalentTag Add(this TalentTag type, TalentTag value) {
            try {
                return type | value;
            }
            catch (System.Exception ex) {
                throw new System.ArgumentException(
                    $"Could not append value from enumerated type '{typeof (TalentTag).Name}'.",
                    ex);
            }
        }

        public static TalentTag Remove(this TalentTag type, TalentTag value) {
            try {
                return type & ~value;
            }
            catch (System.Exception ex) {
                throw new System.ArgumentException(
                    $"Could not remove value from enumerated type '{typeof (TalentTag).Name}'.",
                    ex);
            }
        }
    }
}
