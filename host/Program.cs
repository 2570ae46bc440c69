/*
 * Reads --seed and --loadout, starts a session, prints the whole screen, then echoes and runs each
 * input line until end of input or "quit".
 */
using System;
using System.Linq;

namespace NorraVan.Host
{
    /// <summary>
    /// The start: `dotnet run --project host [--seed N] [--loadout A,B]`, then one command a line.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var seed = 1;
            string[] loadout = null;
            // The "i + 1 <" bound makes a flag given last, with no value after it, be ignored; the
            // seed defaults to 1.
            for (var i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
                if (args[i] == "--loadout") loadout = args[i + 1].Split(',', StringSplitOptions.RemoveEmptyEntries);
            }

            var session = new Session(seed, loadout);
            Console.WriteLine(session.Screen.All());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Console.WriteLine("> " + line);
                Console.WriteLine(session.Run(line));
            }
        }
    }
}
