namespace Qualador.Library.Statistics
{
    /// <summary>
    /// Flat and Add both add to the base value; PercentMultiply values are summed and scale the
    /// result by (1 + sum).
    /// </summary>
    public enum StatModifierType
    {
        Flat,
        Add,
        PercentMultiply
    }
}
