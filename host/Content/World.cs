using System.Collections.Generic;
using UnityEngine;

namespace NorraVan.Host.Content
{
    /// <summary>
    /// The game's content: the scenes the host builds in code, and what the screen reads from
    /// them. Each part adds its scene builder and its screen lines in its World.&lt;Part&gt;.cs.
    /// </summary>
    public static partial class World
    {
        public const string BootScene = "_boot";

        private static readonly List<string> Errors = new List<string>();

        /// <summary>
        /// The player's starting talents (PlayerTalents' _startingLoadout), by talent name.
        /// </summary>
        public static string[] Loadout = new string[0];

        public static void Register(string[] loadout)
        {
            Errors.Clear();
            Debug.Handler = (type, text) =>
            {
                if (type == LogType.Error || type == LogType.Exception) Errors.Add(text);
            };
            Loadout = loadout;
            Assets.Create();
            RegisterBoot();
            RegisterUI();
            RegisterHub();
            RegisterInvasion();
        }

        public static List<string> TakeErrors()
        {
            var errors = new List<string>(Errors);
            Errors.Clear();
            return errors;
        }

        // Each part registers its scenes in Engine.SceneBuilders by name.
        static partial void RegisterBoot();
        static partial void RegisterUI();
        static partial void RegisterHub();
        static partial void RegisterInvasion();

        /// <summary>
        /// The "interact" command: the gamepad's interact button, whatever the current scheme.
        /// </summary>
        public static void Interact() => Assets.PlayerInput.OnPerformInteract.Invoke();

        /// <summary>
        /// The demo buttons of the hub's DemoManager ("hit", "reload", "slow").
        /// </summary>
        public static void Demo(string button) => PressDemoButton(button);

        static partial void PressDemoButton(string button);

        /// <summary>
        /// The lines the screen shows, keyed by what they show.
        /// </summary>
        public static void Describe(Dictionary<string, string> lines)
        {
            DescribePlayer(lines);
            DescribeUI(lines);
            DescribeUnits(lines);
            DescribeQuests(lines);
        }

        static partial void DescribePlayer(Dictionary<string, string> lines);
        static partial void DescribeUI(Dictionary<string, string> lines);
        static partial void DescribeUnits(Dictionary<string, string> lines);
        static partial void DescribeQuests(Dictionary<string, string> lines);
    }
}
