using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace NorraVan.Host
{
    /// <summary>
    /// What the screen shows, as lines keyed by what they show; Changes prints the lines that are
    /// new or different since the last print, and the sounds played since then.
    /// </summary>
    public class Screen
    {
        private Dictionary<string, string> _shown = new Dictionary<string, string>();
        private int _soundsShown;

        public string All() => Print(Read(), true);

        public string Changes() => Print(Read(), false);

        private string Print(Dictionary<string, string> lines, bool all)
        {
            var text = new StringBuilder();
            foreach (var line in lines)
                if (all || !_shown.TryGetValue(line.Key, out var old) || old != line.Value)
                    text.AppendLine($"{line.Key}: {line.Value}");
            foreach (var key in _shown.Keys.Where(k => !lines.ContainsKey(k)))
                if (!all) text.AppendLine($"{key}: (gone)");

            var played = FMODUnity.RuntimeManager.Played;
            if (played.Count > _soundsShown)
                text.AppendLine("sounds: " + string.Join(", ", played.Skip(_soundsShown)));
            _soundsShown = played.Count;

            foreach (var error in Content.World.TakeErrors())
                text.AppendLine("error: " + error);

            _shown = lines;
            return text.ToString().TrimEnd();
        }

        private static Dictionary<string, string> Read()
        {
            var lines = new Dictionary<string, string>();
            Content.World.Describe(lines);
            return lines;
        }
    }
}
