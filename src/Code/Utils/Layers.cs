namespace Code.Utils {
    /// <summary>
    /// Physics layer masks of the game's layers: 3 terrain, 6 player, 10 enemies, 15 interactables.
    /// </summary>
    public static class Layers {
        private const int Player = 6;
        private const int Enemies = 10;
        private const int Interactables = 15;

        /// <summary>
        /// Mask of enemy colliders, for area hits.
        /// </summary>
        public const int ENEMIES_MASK = 1 << Enemies;

        /// <summary>
        /// What blocks a spawn point: the player, enemies and interactables, not the terrain under
        /// every point.
        /// </summary>
        public const int FREE_SPAWN_SPACE = 1 << Player | 1 << Enemies | 1 << Interactables;

        /// <summary>
        /// Mask holding the one layer, e.g. layer 6 gives 64.
        /// </summary>
        public static int LayersMask(int layer) => 1 << layer;
    }
}
