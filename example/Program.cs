// The host program: dotnet run --project example -- <Scene> [script] [--data <folder>]
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// A --data followed by a folder may appear anywhere; a trailing --data with nothing after
        /// it counts as a positional word. The first positional word is the scene, the second a
        /// script file, else standard input is read.
        /// </summary>
        public static int Main(string[] args)
        {
            var positional = new List<string>();
            string data = null;
            for (int i = 0; i < args.Length; i++)
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else positional.Add(args[i]);
            if (positional.Count == 0)
            {
                Console.WriteLine($"usage: <Scene> [script] [--data <folder>]; scenes: {string.Join(", ", Host.Scenes.Keys)}");
                return 1;
            }
            var host = new Host(positional[0], data);
            TextReader script = positional.Count > 1 ? new StreamReader(positional[1]) : Console.In;
            for (string line; (line = script.ReadLine()) != null;)
            {
                // Blank and comment lines are skipped; each other line is echoed after "> " before
                // it runs.
                if (string.IsNullOrWhiteSpace(line) || line.TrimStart().StartsWith("#")) continue;
                Console.WriteLine("> " + line.Trim());
                try
                {
                    host.Run(line);
                }
                catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidCastException || e is IOException)
                {
                    // Bad commands and missing files log only their message, and the script goes
                    // on.
                    Debug.LogError(e.Message);
                }
                catch (Exception e)
                {
                    // An exception in the scene's code is logged and the game goes on, as in Unity.
                    Debug.LogException(e);
                }
            }
            return 0;
        }
    }
}
