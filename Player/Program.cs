// The Player's entry point: `dotnet run --project Player [--data FOLDER] [--fresh] [--screen SCREEN] [COMMAND_FILE]`.
using System;
using System.IO;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The default save folder is player-data under the current directory.
            string dataPath = Path.Combine(Directory.GetCurrentDirectory(), "player-data");
            bool fresh = false;
            TextReader input = Console.In;
            // Arguments are read in order. --data and --screen consume the next argument; any
            // other argument is taken as the command file, and the last one given wins.
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data")
                {
                    dataPath = Path.GetFullPath(args[++i]);
                }
                else if (args[i] == "--screen")
                {
                    Host.LaunchScreen = args[++i];
                }
                else if (args[i] == "--fresh")
                {
                    fresh = true;
                }
                else
                {
                    input = File.OpenText(args[i]);
                }
            }
            // --fresh removes earlier saves. CreateDirectory then makes sure the folder exists
            // either way.
            if (fresh && Directory.Exists(dataPath))
            {
                Directory.Delete(dataPath, true);
            }
            Directory.CreateDirectory(dataPath);

            Host.Boot(dataPath);
            Console.WriteLine("ready: scenes " + string.Join(", ", Scenes.Names));

            string line;
            while ((line = input.ReadLine()) != null)
            {
                // Each line is echoed with "$ " before it runs, so the output shows which command
                // produced what follows. Reading stops at end of input or when Execute returns
                // false.
                Console.WriteLine("$ " + line);
                if (!Host.Execute(line))
                {
                    break;
                }
            }
            return 0;
        }
    }
}
