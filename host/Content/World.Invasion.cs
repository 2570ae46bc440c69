/*
 * Builds the InvasionOfAuglen scene through a registered builder: walled ground, two rocks, a
 * spawn point, three camps used as wave spawns, a three-wave encounter, a reward power-up, two
 * passages, the AuglenInvasion quest controller wired to them, and a WaveManager for
 * reinforcements. Camp, Wave and Passage build the pieces the encounter and quest controller take
 * as fields, and Block is shared with the hub for ground and walls.
 */
using System.Linq;
using NorraVan.Game.AI;
using NorraVan.Game.Data;
using NorraVan.Game.Gameplay.Level;
using NorraVan.Game.Gameplay.Level.Patrol;
using NorraVan.Game.Level;
using NorraVan.Game.Level.Interactable;
using NorraVan.Game.Managers;
using UnityEngine;

namespace NorraVan.Host.Content
{
    /// <summary>
    /// InvasionOfAuglen: the quest and its three waves from three camps (two with patrol paths),
    /// rocks to be knocked into, walls, the cave and mountain passages, the reward power-up and the
    /// WaveManager's timed reinforcements.
    /// </summary>
    public static partial class World
    {
        static partial void RegisterInvasion()
        {
            Engine.SceneBuilders["InvasionOfAuglen"] = () =>
            {
                Block("Ground", new Vector3(0, -0.5f, 0), new Vector3(60, 1, 60));
                // Walls centred at ±31 on x and z, each 62 long, enclose the 60 × 60 ground, whose
                // edges are at ±30.
                foreach (var side in new[] { -1, 1 })
                {
                    Block("Wall", new Vector3(31 * side, 1, 0), new Vector3(1, 2, 62));
                    Block("Wall", new Vector3(0, 1, 31 * side), new Vector3(62, 2, 1));
                }
                Block("Rock", new Vector3(-6, 1, -4), new Vector3(2, 2, 2));
                Block("Rock", new Vector3(7, 1, -6), new Vector3(2, 2, 2));
                Kit.Make("Player Spawn Point", null, new Vector3(0, 0, -12)).Add<PlayerSpawnPoint>();

                // The north camp patrols between x -6 and 6 at z 12, the east camp between z 8 and
                // -4 at x 14, and the grove has no path.
                var north = Camp("North Camp", new Vector3(0, 0, 12), new Vector3(-6, 0, 12), new Vector3(6, 0, 12));
                var east = Camp("East Camp", new Vector3(14, 0, 2), new Vector3(14, 0, 8), new Vector3(14, 0, -4));
                var grove = Camp("Vine Grove", new Vector3(-14, 0, 6));
                // Wave 1 is the north gnolls, wave 2 the east skeletons with the grove vines, and
                // wave 3 the north gnolls with the east skeletons, so camps are reused across
                // waves.
                var encounter = Kit.Make("Invasion").Add<WavedEncounter>().Set("_encounterName", "Invasion of Auglen")
                    .Set("_waves", Kit.List(Wave((north, Assets.GnollWarband)),
                        Wave((east, Assets.SkeletonGuard), (grove, Assets.VineGrove)),
                        Wave((north, Assets.GnollWarband), (east, Assets.SkeletonGuard))));

                var powerUp = MakePowerUp("Reward Power-Up", new Vector3(0, 0, 2));

                encounter.gameObject.Add<AuglenInvasion>().Set("_sceneLevel", Assets.InvasionLevel)
                    .Set("_invasionQuest", Assets.InvasionQuest).Set("_defendObjective", Assets.DefendAuglen)
                    .Set("_cavePassage", Passage("Cave Passage", new Vector3(-27, 0, 0), -90))
                    .Set("_mountainPassage", Passage("Mountain Passage", new Vector3(0, 0, 27), 0))
                    .Set("_powerUp", powerUp).Set("_wavedEncounter", encounter);

                // Reinforcements: three units at the spawn points 60 s after entering, and again 60 s
                // after the field is clear.
                Kit.Make("Wave Manager").Add<WaveManager>().Set("_worldState", Assets.WorldState)
                    .Set("_unitPrefabs", Kit.List(Assets.GnollToughskull, Assets.GnollShaman, Assets.SkeletonProtector, Assets.DevilishVine))
                    .Set("_timeBetweenWaves", 60f).Set("_startSpawnOnSceneLoad", true)
                    .Set("_combatLoopEventReference", Assets.Sound("event:/Music/WaveCombatLoop"));
            };
        }

        /// <summary>
        /// Every block sits on layer 3 and gets only a box collider of the given size.
        /// </summary>
        private static void Block(string name, Vector3 at, Vector3 size) =>
            Kit.Make(name, null, at, 3).Add<BoxCollider>().Set("size", size);

        private static WavePackSpawn Camp(string name, Vector3 at, params Vector3[] path)
        {
            var camp = Kit.Make(name, null, at);
            var spawn = Kit.Make("Spawn Point", camp.transform, at);
            // The spawn point finds free space between 0.5 and 2 units from itself.
            var pack = camp.Add<WavePackSpawn>().Set("_spawnPoint", spawn.Add<SpawnPoint>()
                .Set("_spaceDetection", spawn.Add<FreeSpaceDetection>().Set("_minRange", 0.5f).Set("_maxRange", 2f)));
            // A camp without waypoints gets no patrol path.
            if (path.Length == 0) return pack;
            // Waypoints are named from 1 and looped, so a unit walks back from the last to the
            // first.
            var patrol = Kit.Make("Patrol Path", camp.transform, at).Add<PatrolPath>().Set("_isLooped", true)
                .Set("_waypoints", path.Select((p, i) => Kit.Make($"Waypoint {i + 1}", camp.transform, p).transform).ToList());
            return pack.Set("_patrolPath", patrol);
        }

        /// <summary>
        /// Each (camp, encounter) pair becomes one pack with a predefined single-encounter list; a
        /// wave holds as many packs as pairs.
        /// </summary>
        private static Wave Wave(params (WavePackSpawn Spawn, WaveEncounter Encounter)[] packs) =>
            new Wave().Set("_wavePacks", packs.Select(p => new WavePack().Set("_wavePackSpawn", p.Spawn)
                .Set("_predefinedEncounter", true).Set("_encounters", Kit.List(p.Encounter))).ToList());

        /// <summary>
        /// The hub's gate, leading nowhere here: solid and unavailable until the reward is taken.
        /// </summary>
        private static Passage Passage(string name, Vector3 at, float yaw)
        {
            // Reuses the hub's gate, triggers included, and clears its scene level; moving the
            // root afterwards carries the child triggers along.
            var passage = MakePassage().Set("_sceneLevel", null);
            passage.name = name;
            passage.transform.SetPositionAndRotation(at, Quaternion.Euler(0, yaw, 0));
            return passage;
        }
    }
}
