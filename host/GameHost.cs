using System;
using System.Globalization;
using System.Reflection;
using DORLAVIA;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Does the Unity player's part: builds the scene, runs frames at a fixed 1/60 s of game time and takes the typed
    /// commands. The tests drive the game through the same class.
    /// </summary>
    public class GameHost
    {
        public const float FrameTime = 1f / 60f;

        public GameObject Root { get; private set; }

        public EventController Events => Root.GetComponent<EventController>();

        /// <summary>Builds a new scene; with a data path, the saved data lives there. No frame has run yet.</summary>
        public static GameHost Create(string dataPath = null)
        {
            EngineLoop.Reset();
            UnityEngine.Random.InitState(1);
            if (dataPath != null)
            {
                Application.persistentDataPath = dataPath;
            }
            return new GameHost { Root = Scene.Build() };
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                EngineLoop.Frame(FrameTime);
            }
        }

        public void Wait(float seconds) => Frames((int)Math.Round(seconds / FrameTime));

        public void Pause(bool paused) => EngineLoop.ApplicationPause(paused);

        public void Quit() => EngineLoop.ApplicationQuit();

        /// <summary>The active object of that name, wherever it is in the scene.</summary>
        public static GameObject Find(string name) => GameObject.Find(name);

        /// <summary>Clicks the Button on the named object, as a tap on it would; false when there is none to click.</summary>
        public bool Click(string name)
        {
            Button button = Find(name)?.GetComponent<Button>();
            if (button == null || !button.interactable)
            {
                return false;
            }
            button.onClick.Invoke();
            return true;
        }

        /// <summary>The finger at a screen point (pixels), down or lifted; a frame runs so the game sees it.</summary>
        public void Touch(float x, float y, bool down)
        {
            Vector3 position = new Vector3(x, y, 0f);
            Input.SetMouse(down, position);
            if (down)
            {
                Input.SetTouches(new UnityEngine.Touch { position = position });
            }
            else
            {
                Input.SetTouches();
            }
            Frames(1);
        }

        /// <summary>Every active Text with its object's path: what the screen shows.</summary>
        public static string Texts()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            {
                string path = text.name;
                for (Transform t = text.transform.parent; t != null; t = t.parent)
                {
                    path = t.name + "/" + path;
                }
                builder.AppendLine(path + ": " + text.text);
            }
            return builder.ToString();
        }

        /// <summary>Runs a method of the named object's scripts, as an inspector button does.</summary>
        public bool InspectorButton(string name, string method)
        {
            GameObject go = Find(name);
            foreach (MonoBehaviour script in go != null ? go.GetComponents<MonoBehaviour>() : new MonoBehaviour[0])
            {
                MethodInfo info = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (info != null && info.GetParameters().Length == 0)
                {
                    info.Invoke(script, null);
                    return true;
                }
            }
            return false;
        }

        /// <summary>Sets a PlayerPrefs value (an int when it reads as one) and saves it.</summary>
        public static void Pref(string key, string value)
        {
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int number))
            {
                PlayerPrefs.SetInt(key, number);
            }
            else
            {
                PlayerPrefs.SetString(key, value);
            }
            PlayerPrefs.Save();
        }

        /// <summary>Runs one typed command; false when the game was asked to quit.</summary>
        public bool Execute(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }
            switch (words[0])
            {
                case "frames":
                    Frames(int.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "wait":
                    Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "pause":
                    Pause(true);
                    break;
                case "resume":
                    Pause(false);
                    break;
                case "quit":
                    Quit();
                    return false;
                case "click":
                    string target = string.Join(" ", words, 1, words.Length - 1);
                    if (!Click(target))
                    {
                        Console.WriteLine("Nothing to click: " + target);
                    }
                    break;
                case "touch":
                case "drag":
                    Touch(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), true);
                    break;
                case "release":
                    Touch(Input.mousePosition.x, Input.mousePosition.y, false);
                    break;
                case "texts":
                    Console.Write(Texts());
                    break;
                case "button":
                    if (!InspectorButton(words[1], words[2]))
                    {
                        Console.WriteLine("No such button: " + words[1] + " " + words[2]);
                    }
                    break;
                case "pref":
                    Pref(words[1], words[2]);
                    break;
                default:
                    Console.WriteLine("Unknown command: " + words[0]);
                    break;
            }
            return true;
        }
    }
}
