/*
 * Talent disciplines and four quality tiers ordered from Common up to Legendary.
 */
namespace NorraVan.Game.Enums
{
    public enum TalentDiscipline
    {
        Combat,
        Fire,
        Storm,
        Earth,
        Blood
    }

    public enum TalentQuality
    {
        Common,
        Rare,
        Epic,
        Legendary
    }
}
