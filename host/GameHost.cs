using System;
using System.Globalization;
using System.Reflection;
using DORLAVIA;
using UnityEngine;
using UnityEngine.EventSystems;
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

        /// <summary>
        /// Builds a new scene, or the level editor's; with a data path, the saved data lives there. No frame has run yet.
        /// </summary>
        public static GameHost Create(string dataPath = null, bool editor = false)
        {
            EngineLoop.Reset();
            UnityEngine.Random.InitState(1);
            if (dataPath != null)
            {
                Application.persistentDataPath = dataPath;
            }
            return new GameHost { Root = editor ? Scene.BuildEditor() : Scene.Build() };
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

        private EventTrigger m_Pressed;
        private Vector2 m_PressPosition;
        private bool m_Dragging;

        /// <summary>The finger at a screen point (pixels), down or lifted; a frame runs so the game sees it.</summary>
        public void Touch(float x, float y, bool down)
        {
            Vector3 position = new Vector3(x, y, 0f);
            SendPointer(position, down, Input.GetMouseButton(0));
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

        /// <summary>
        /// The UI event system's part: the press goes to the topmost active EventTrigger under the finger, a move
        /// begins a drag there (from the press point) and drags it, and the release ends both.
        /// </summary>
        private void SendPointer(Vector2 position, bool down, bool wasDown)
        {
            PointerEventData data = new PointerEventData { position = position };
            if (down && !wasDown)
            {
                m_Pressed = null;
                m_PressPosition = position;
                foreach (EventTrigger trigger in UnityEngine.Object.FindObjectsOfType<EventTrigger>())
                {
                    RectTransform rect = trigger.transform as RectTransform;
                    if (rect != null && RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, position, Camera.main, out Vector2 local)
                        && local.x >= rect.rect.x && local.x <= rect.rect.x + rect.rect.width && local.y >= rect.rect.y && local.y <= rect.rect.y + rect.rect.height)
                    {
                        m_Pressed = trigger;
                    }
                }
                m_Pressed?.OnPointerDown(data);
            }
            else if (down && m_Pressed != null)
            {
                if (!m_Dragging)
                {
                    m_Dragging = true;
                    m_Pressed.OnBeginDrag(new PointerEventData { position = m_PressPosition });
                }
                m_Pressed.OnDrag(data);
            }
            else if (!down && m_Pressed != null)
            {
                m_Pressed.OnPointerUp(data);
                if (m_Dragging)
                {
                    m_Pressed.OnEndDrag(data);
                }
                m_Pressed = null;
                m_Dragging = false;
            }
        }

        /// <summary>Every active Text with its object's path, but those faded out by a CanvasGroup: what the screen shows.</summary>
        public static string Texts()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            {
                string path = text.name;
                bool hidden = text.GetComponent<CanvasGroup>()?.alpha == 0f;
                for (Transform t = text.transform.parent; t != null; t = t.parent)
                {
                    path = t.name + "/" + path;
                    hidden |= t.GetComponent<CanvasGroup>()?.alpha == 0f;
                }
                if (!hidden)
                {
                    builder.AppendLine(path + ": " + text.text);
                }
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
                    try
                    {
                        info.Invoke(script, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        // As in the editor, the script's exception is printed and the game goes on.
                        Debug.LogException(e.InnerException);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>Sets a PlayerPrefs value (an int when it reads as one) and saves it; false for the secure save, which is not typed in.</summary>
        public static bool Pref(string key, string value)
        {
            if (key.StartsWith("Secure_", StringComparison.Ordinal))
            {
                return false;
            }
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int number))
            {
                PlayerPrefs.SetInt(key, number);
            }
            else
            {
                PlayerPrefs.SetString(key, value);
            }
            PlayerPrefs.Save();
            return true;
        }

        /// <summary>Types text into the input field of that name, or the one labelled so, and ends the edit.</summary>
        public static bool Type(string name, string text)
        {
            InputField field = Array.Find(UnityEngine.Object.FindObjectsOfType<InputField>(), f => f.name == name || f.transform.parent?.GetComponent<Text>()?.text == name);
            if (field == null)
            {
                return false;
            }
            field.text = text;
            field.onEndEdit.Invoke(text);
            return true;
        }

        /// <summary>
        /// Sets a field of the named object's scripts, as the inspector does (a Vector2Int as "x,y", a TextAsset as the
        /// path of its file, another asset as its Resources path).
        /// </summary>
        public static bool SetField(string name, string field, string value)
        {
            GameObject go = Find(name);
            foreach (MonoBehaviour script in go != null ? go.GetComponents<MonoBehaviour>() : new MonoBehaviour[0])
            {
                FieldInfo info = script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (info != null)
                {
                    string[] xy = value.Split(',');
                    info.SetValue(script, info.FieldType == typeof(Vector2Int)
                        ? new Vector2Int(int.Parse(xy[0], CultureInfo.InvariantCulture), int.Parse(xy[1], CultureInfo.InvariantCulture))
                        : info.FieldType == typeof(TextAsset) ? new TextAsset(System.IO.File.ReadAllText(value))
                        : typeof(UnityEngine.Object).IsAssignableFrom(info.FieldType) ? typeof(Resources).GetMethod("Load").MakeGenericMethod(info.FieldType).Invoke(null, new object[] { value })
                        : Convert.ChangeType(value, info.FieldType, CultureInfo.InvariantCulture));
                    return true;
                }
            }
            return false;
        }

        /// <summary>Starts the promo video (VideoRawImage) from that address, as the scene would with it set.</summary>
        public static void PlayVideo(string url)
        {
            GameObject video = Find("Canvas").transform.Find("PromoVideo").gameObject;
            video.GetComponent<VideoRawImage>().videoURL = url;
            video.SetActive(true);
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
                    if (!Pref(words[1], string.Join(" ", words, 2, words.Length - 2)))
                    {
                        Console.WriteLine("Refused: the secure save is not set by hand: " + words[1]);
                    }
                    break;
                case "answer":
                    string answer = string.Join(" ", words, 1, words.Length - 1);
                    if (!NativeToolkit.Answer(answer))
                    {
                        Console.WriteLine("No dialog has the button: " + answer);
                    }
                    break;
                case "type":
                    if (!Type(words[1], string.Join(" ", words, 2, words.Length - 2)))
                    {
                        Console.WriteLine("No such input field: " + words[1]);
                    }
                    break;
                case "set":
                    if (!SetField(words[1], words[2], string.Join(" ", words, 3, words.Length - 3)))
                    {
                        Console.WriteLine("No such field: " + words[1] + " " + words[2]);
                    }
                    break;
                case "video":
                    PlayVideo(words[1]);
                    break;
                default:
                    Console.WriteLine("Unknown command: " + words[0]);
                    break;
            }
            return true;
        }
    }
}
