using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DORLAVIA;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Each test runs the game through the host's scene, with its saved data in a folder of its own.</summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        protected readonly List<string> Log = new List<string>();

        /// <summary>
        /// The game keeps its balls and aim dots in static maps, which a new process would start empty; a scene from an
        /// earlier test must not lend them.
        /// </summary>
        protected GameTest()
        {
            Debug.Output = Log.Add;
            foreach (int id in Components.MapBall.GetArrayObjID().Concat(Components.MapPreviewBall.GetArrayObjID()).ToArray())
            {
                Components.Remove(id);
            }
        }

        /// <summary>The shown text of the active object of that name.</summary>
        protected static string TextOf(string name) => GameHost.Find(name).GetComponent<UnityEngine.UI.Text>().text;

        /// <summary>Sets a PlayerPrefs value in this test's data, before the game starts.</summary>
        protected void Pref(string key, string value)
        {
            Application.persistentDataPath = DataPath;
            GameHost.Pref(key, value);
        }

        protected GameHost StartHost(int frames = 1)
        {
            GameHost host = GameHost.Create(DataPath);
            host.Frames(frames);
            return host;
        }

        public void Dispose()
        {
            Debug.Output = Console.WriteLine;
            if (Directory.Exists(DataPath))
            {
                Directory.Delete(DataPath, true);
            }
        }
    }
}
