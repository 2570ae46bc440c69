using NorraVan.Game.Data.Objectives;

namespace NorraVan.Host.Content
{
    /// <summary>
    /// The invasion level's data: its quest and the defend objective each cleared wave bumps.
    /// </summary>
    public static partial class Assets
    {
        public static Quest InvasionQuest;
        public static Objective DefendAuglen;

        static partial void CreateInvasion()
        {
            // Three waves: the first two raise a wave-complete (1/3, 2/3); the last completes the quest.
            DefendAuglen = Objective("Defend Auglen", ObjectiveType.MultipleActions, 3);
            InvasionQuest = Kit.Asset<Quest>("Invasion of Auglen").Set("_questName", "Invasion of Auglen")
                .Set("_objectives", Kit.List(DefendAuglen));
        }
    }
}
