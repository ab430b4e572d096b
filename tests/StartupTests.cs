/*
 * Runs the startup from scene 0 against a local FileServer and checks table downloads, the cache
 * and the version gate. StartGame registers scene 0 with the server's URL, loads it and runs
 * frames until a condition holds, failing after 30 seconds. SceneLoaderScreen reads SceneLoader's
 * private static loaderScreen through reflection, as a sign that the first scene switch has begun.
 * The first test starts twice over the same data folder and counts the requests the server
 * received. The second test serves a config whose RequireVersion is set and expects the update
 * popup instead of any download.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Core.Data;
using Game;
using Game.Kitchen.Data;
using Game.Profiles;
using GameServer;
using NUnit.Framework;
using Player;
using UI;
using UI.Startup;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Tests
{
    /// <summary>The startup job: GameStarter in scene 0, as the player sets it, against the game-server stand-in.</summary>
    public class StartupTests : GameTest
    {
        /// <summary>
        /// This is the server path of the table files; server.Count is asked per HTTP method for
        /// this path plus a file name.
        /// </summary>
        private const string Configs = "/android/release/latest/configuration/";

        [Test]
        public void StartDownloadsTheTablesOnceAndTakesThemFromTheCacheNextTime()
        {
            using (var server = new FileServer(ServerData))
            {
                StartGame(server, () => SceneLoaderScreen() != null);

                Assert.IsNotNull(DataManager.Data.ById<DKitchenJson>("Pancakes"));
                Assert.IsNotNull(DataManager.Data.ById<DKitchenJson>("Bakery"));
                Assert.IsTrue(File.Exists(Path.Combine(dataPath, "Assets", "DKitchen.json")));
                Assert.IsTrue(Profile.main.IsUnlock("Pancakes"));
                Assert.IsFalse(Profile.main.IsUnlock("Bakery"));
                Assert.IsNotNull(UnityEngine.Object.FindObjectOfType<GDPRStartDialog>().GetComponentInParent<Canvas>(), "a new player's GDPR dialog is on the canvas");

                // The process ends and the game starts again over the same saves.
                PlayerLoop.Quit();
                // The loop, the registered resources and the game's statics are reset, so the
                // second start has only the files in dataPath and the server.
                PlayerLoop.Reset();
                Resources.Clear();
                ResetGameStatics();
                StartGame(server, () => SceneLoaderScreen() != null);

                Assert.AreEqual(2, DataManager.Data.Count<DKitchenJson>());
                foreach (var table in new[] { "GameConfigs.json", "DKitchen.json", "DLevels.json" })
                {
                    // Each table gets one HEAD per start, which makes 2, but only one GET: the
                    // second start used the cached copy written by the first.
                    Assert.AreEqual(2, server.Count("HEAD", Configs + table), table);
                    Assert.AreEqual(1, server.Count("GET", Configs + table), table);
                }
            }
        }

        [Test]
        public void RequiredVersionAboveTheBuildOpensTheUpdatePopupInsteadOfTheDownload()
        {
            // Only GameConfigs.json is copied into this separate folder; the test expects no
            // request for the other tables.
            var folder = Path.Combine(dataPath, "server");
            var configs = Path.Combine(folder, "android", "release", "latest", "configuration");
            Directory.CreateDirectory(configs);
            // Replace matches only this exact text with its spacing; otherwise the config would
            // keep an empty RequireVersion.
            File.WriteAllText(Path.Combine(configs, "GameConfigs.json"),
                File.ReadAllText(Path.Combine(ServerData, "android", "release", "latest", "configuration", "GameConfigs.json"))
                    .Replace("\"RequireVersion\": \"\"", "\"RequireVersion\": \"1,25\""));
            using (var server = new FileServer(folder))
            {
                LoadingErrorPopup popup = null;
                // The lambda stores the popup it finds, so the test can close it after the loop.
                StartGame(server, () => (popup = UnityEngine.Object.FindObjectOfType<LoadingErrorPopup>()) != null);

                Assert.AreEqual(0, server.Count("HEAD", Configs + "DKitchen.json"));
                // No tables were loaded, and after the popup closes the game asks to quit.
                Assert.IsNull(DataManager.Data);
                popup.Close();
                Step(30);
                Assert.IsTrue(PlayerLoop.quitRequested);
            }
        }

        /// <summary>Registers scene 0 as the player does, loads it and runs frames until the condition holds.</summary>
        private static void StartGame(FileServer server, Func<bool> until)
        {
            Scene0.Register(server.BaseUrl);
            SceneManager.LoadScene(0);
            var clock = Stopwatch.StartNew();
            while (!until())
            {
                // This bounds the wait by wall-clock time rather than by frames, since the server
                // answers on other threads.
                Assert.Less(clock.Elapsed.TotalSeconds, 30, "The start did not get there.");
                PlayerLoop.Step(Frame);
                // The short sleep yields the test thread between frames so that work on other
                // threads can go on.
                Thread.Sleep(2);
            }
        }

        /// <summary>The loader screen SceneLoader instantiates when the first scene switch begins.</summary>
        private static LoaderScreen SceneLoaderScreen()
        {
            // The field stays null until the loader screen is created; casting null is allowed, so
            // the wait loop just keeps running.
            return (LoaderScreen)typeof(SceneLoader).GetField("loaderScreen", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        }
    }
}
