using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NorraVan.Host.Content;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace NorraVan.Host
{
    /// <summary>
    /// One run of the game: boots it as Unity does, turns the player's typed commands into input
    /// and frames, and reports what the screen shows.
    /// </summary>
    public class Session
    {
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        public readonly Screen Screen = new Screen();

        public Session(int seed = 1, string[] loadout = null)
        {
            Engine.Reset();
            UnityEngine.Random.InitState(seed);
            World.Register(loadout ?? new string[0]);
            SceneManager.LoadScene(World.BootScene);
            Engine.Step();
            Engine.RunAfterSceneLoad(typeof(Bootstrapper).Assembly);
            // No print here: the first one (Program's) also shows the errors logged while booting.
            Wait(3f);
        }

        public void Wait(float seconds)
        {
            // Scaled time can stand still (DemoManager, aiming), so frames are counted in real time.
            for (var frames = Mathf.CeilToInt(seconds / Engine.FrameTime); frames > 0; frames--)
                Engine.Step();
        }

        private static PlayerInput Input => UnityEngine.Object.FindObjectOfType<PlayerInput>();

        /// <summary>
        /// Only the actions of the current action map reach the game ("UI" holds the Ui ones).
        /// </summary>
        private static void Send(string action, object value = null)
        {
            var input = Input;
            if (input == null || (input.CurrentActionMap == "UI") != action.StartsWith("Ui")) return;
            input.Send(action, value);
        }

        private static void Press(string action)
        {
            Send(action, true);
            Engine.Step();
            Send(action, false);
        }

        private static float ParseFloat(string text) => float.Parse(text, Invariant);

        /// <summary>
        /// Runs one typed command and returns what changed on screen (all of it for "look").
        /// </summary>
        public string Run(string line)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            try
            {
                if (!Execute(words)) return $"unknown command: {line}";
            }
            catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException)
            {
                return $"bad command: {line}";
            }

            Engine.Step();
            return words[0] == "look" ? Screen.All() : Screen.Changes();
        }

        private bool Execute(string[] words)
        {
            switch (words[0])
            {
                case "move": Send("Move", new Vector2(ParseFloat(words[1]), ParseFloat(words[2]))); break;
                case "stop": Send("Move", Vector2.zero); break;
                case "aim": Send("Aim", new Vector2(ParseFloat(words[1]), ParseFloat(words[2]))); break;
                case "click":
                    Send("MousePosition", (Vector2)Camera.main.WorldToScreenPoint(new Vector3(ParseFloat(words[1]), 0f, ParseFloat(words[2]))));
                    Press("Interact");
                    break;
                case "attack": Press("BasicAttack"); break;
                case "dodge": Press("Dodge"); break;
                case "interact": World.Interact(); break;
                case "skill":
                    var action = "Attack" + int.Parse(words[1]);
                    if (words[2] == "hold") { Send(action, true); Wait(0.4f); }
                    else if (words[2] == "release") Send(action, false);
                    else Press(action);
                    break;
                case "panel": Press("OpenAbilityPanel"); break;
                case "ui":
                    var direction = words[1] switch
                    {
                        "up" => Vector2.up, "down" => Vector2.down, "left" => Vector2.left, "right" => Vector2.right,
                        _ => throw new FormatException()
                    };
                    Send("UiControl", direction);
                    break;
                case "select": Press("UiSelect"); break;
                case "cancel": Press("UiCancel"); break;
                case "scheme":
                    Input.SetControlScheme(words[1] == "gamepad" ? "Gamepad" : "KeyboardMouse");
                    break;
                case "demo": World.Demo(words[1]); break;
                case "wait": Wait(ParseFloat(words[1])); break;
                case "look": break;
                default: return false;
            }

            return true;
        }
    }
}
