/*
 * Kinds of objective: one action, several actions, a percentage, or time.
 */
namespace NorraVan.Game.Data.Objectives
{
    public enum ObjectiveType
    {
        SingleAction,
        MultipleActions,
        Percentage,
        Time
    }
}
