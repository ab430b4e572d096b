using System;
using System.IO;
using GameServer;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace Player
{
    /// <summary>
    /// Launches the game as the engine would: persistent data path, the game-server stand-in over data/ (also reached
    /// for every other host the game names), scene 0, then the player loop in real time until Application.Quit() or
    /// the given seconds.
    /// Usage: dotnet run --project player -- [seconds] [--data dir]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var seconds = 20f;
            var dataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CookingGame");
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) dataDir = args[++i];
                else seconds = float.Parse(args[i], System.Globalization.CultureInfo.InvariantCulture);
            }
            Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, Path.GetFullPath(dataDir));
            Console.WriteLine("Persistent data: " + Application.persistentDataPath);

            using (var server = new FileServer(ServerData(), Console.WriteLine))
            {
                Console.WriteLine("Game server stand-in: " + server.BaseUrl);
                Environment.SetEnvironmentVariable(UnityWebRequest.RedirectVariable, server.BaseUrl);
                Scene0.Register(server.BaseUrl);
                SceneManager.LoadScene(0);
                PlayerLoop.Run(seconds);
            }
            Console.WriteLine(PlayerLoop.quitRequested ? "Application.Quit()" : "Stopped after " + seconds + " s");
            Console.WriteLine("Active scene: " + SceneManager.GetActiveScene().name);
            var cache = Path.Combine(Application.persistentDataPath, "Assets");
            Console.WriteLine("Config cache " + cache + ": " + Names(cache, "*.json"));
            Console.WriteLine("Saves " + Application.persistentDataPath + ": " + Names(Application.persistentDataPath, "*.dat"));
            return 0;
        }

        private static string Names(string folder, string pattern)
        {
            var files = Directory.Exists(folder) ? Directory.GetFiles(folder, pattern) : new string[0];
            Array.Sort(files);
            return string.Join(", ", Array.ConvertAll(files, Path.GetFileName));
        }

        /// <summary>The repository's data/ folder, found above the program or the working directory.</summary>
        private static string ServerData()
        {
            foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    if (File.Exists(Path.Combine(dir.FullName, "Game.sln"))) return Path.Combine(dir.FullName, "data");
                }
            }
            throw new DirectoryNotFoundException("data/ not found above " + AppContext.BaseDirectory);
        }
    }
}
