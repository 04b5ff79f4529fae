/*
 * Drives a headless run of the game from text commands. Setup fixes the engine globals: frame
 * step, random seed, screen size, debug flag, data folders and app identity. Start then registers
 * the scenes and loads the first one. Run feeds each input line to RunCommand, which steps Engine
 * frames for that command and reports through Print. Screenshot walks every active object from the
 * scene roots down, prints those that draw something, then the GUI labels and the playing audio
 * sources. Output goes to Engine.Output when it is set, otherwise to the console.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Unity's part around the scenes: the engine set-up and the player's commands
    /// (wait S, click PATH, key NAME, tap, screen, quit), one a line.
    /// </summary>
    public static class Host
    {
        /// <summary>Sets the engine up as the device would: frame step, seed, screen, debug build, data folders, app identity.</summary>
        public static void Setup()
        {
            // A fixed frame step and random seed make the same command input step time and draw
            // random numbers the same way on each run.
            Engine.FrameStep = 1f / 30f;
            UnityEngine.Random.seed = 12345;
            Screen.width = 1024;
            Screen.height = 768;
            Debug.isDebugBuild = true;

            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            string data = Environment.GetEnvironmentVariable("MONSTERS_DATA");
            // An empty or unset variable falls back to .monstermadness under the user's profile
            // folder; either way the folder is created before use.
            Application.persistentDataPath = Folder(string.IsNullOrEmpty(data) ? Path.Combine(home, ".monstermadness") : data);
            string install = Environment.GetEnvironmentVariable("MONSTERS_DATA_PATH");
            // An unset or empty install variable likewise falls back to example/Data under the
            // repository root.
            Application.dataPath = Folder(string.IsNullOrEmpty(install) ? Path.Combine(Engine.RepoRoot, "example", "Data") : install);

            // The installed app as the Android stand-in reports it (the store id the game's rate link uses).
            AndroidJavaObject.PackageName = "com.gamestudio.g_monster_madness";
            AndroidJavaObject.VersionName = "1.0";
        }

        static string Folder(string path)
        {
            Directory.CreateDirectory(path);
            // Backslashes become forward slashes, so a Windows path such as C:\Games\Data is
            // returned as C:/Games/Data.
            return Path.GetFullPath(path).Replace('\\', '/');
        }

        /// <summary>Set up, register the scenes and load the first one (what a test calls before its commands).</summary>
        public static void Start()
        {
            // Setup and scene registration both come before LoadFirstScene builds the first
            // registered scene.
            Setup();
            Scenes.Register();
            Engine.LoadFirstScene();
        }

        /// <summary>Start, then play the commands from input until it ends or the game quits.</summary>
        public static void Run(TextReader input)
        {
            Start();
            string line;
            // QuitRequested is checked before reading, so no further line is consumed once the
            // game has asked to quit.
            while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
            {
                if (!RunCommand(line))
                    break;
            }
        }

        /// <summary>Runs one command line; returns false on `quit` (or once the game has quit).</summary>
        public static bool RunCommand(string line)
        {
            line = line.Trim();
            // Blank lines and # comments are skipped without being echoed and never stop the run.
            if (line.Length == 0 || line.StartsWith("#"))
                return true;
            Print("> " + line);
            // Only the first space separates command from argument: "click a/b c" gives command
            // click and argument "a/b c".
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string argument = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            switch (command)
            {
                case "wait":
                    float seconds;
                    // Invariant culture makes "2.5" parse the same under any locale; a bad number
                    // only prints an error, and the run goes on.
                    if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                        Print("error: wait needs a number of seconds, e.g. `wait 2.5`");
                    else
                        Engine.Run(seconds);
                    break;
                case "click":
                    GameObject target = Engine.FindByPath(argument);
                    // A missing path or an object without a Collider is reported, and no frame is
                    // stepped.
                    if (target == null || target.GetComponent<Collider>() == null)
                    {
                        Print("error: no active object with a collider at `" + argument + "`");
                        break;
                    }
                    Engine.Click(target);
                    // A click is followed by two frames, whereas key and tap step one.
                    Engine.Frame();
                    Engine.Frame();
                    break;
                case "key":
                    KeyCode key;
                    // Enum.TryParse ignores case ("space" matches Space) but also accepts numbers
                    // such as "9999"; IsDefined rejects those that name no KeyCode.
                    if (!Enum.TryParse(argument, true, out key) || !Enum.IsDefined(typeof(KeyCode), key))
                    {
                        Print("error: no KeyCode named `" + argument + "`");
                        break;
                    }
                    Engine.PressKey(key);
                    Engine.Frame();
                    break;
                case "tap":
                    Engine.Tap();
                    Engine.Frame();
                    break;
                case "screen":
                    Screenshot();
                    break;
                case "quit":
                    return false;
                default:
                    Print("error: unknown command `" + command + "` (wait S, click PATH, key NAME, tap, screen, quit)");
                    break;
            }
            // Even a valid command returns false when it made the game quit, which ends Run's
            // loop.
            return !Engine.QuitRequested;
        }

        /// <summary>Prints what the screen shows: drawn objects (path, position, text), GUI labels, audio playing.</summary>
        public static void Screenshot()
        {
            Print("screen:");
            List<GameObject> shown = new List<GameObject>();
            foreach (GameObject root in Engine.SceneObjects)
            {
                // Only parentless objects start a walk, so each active object is listed once,
                // under its own root.
                if (root.transform.parent == null)
                    AddActive(root.transform, shown);
            }
            foreach (GameObject go in shown)
            {
                string text;
                // Objects that draw nothing are skipped here but still count for the audio list
                // below.
                if (!Shows(go, out text))
                    continue;
                Vector3 p = go.transform.position;
                StringBuilder row = new StringBuilder("  ");
                row.Append(Engine.ScenePath(go));
                // Coordinates print with at most one decimal in invariant culture, e.g. 2.0 as 2
                // and 0.54 as 0.5.
                row.Append(string.Format(CultureInfo.InvariantCulture, " ({0:0.#}, {1:0.#}, {2:0.#})", p.x, p.y, p.z));
                if (text != null)
                    row.Append(" \"").Append(text).Append('"');
                SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
                if (sprite != null && sprite.sprite != null)
                    row.Append(" sprite ").Append(sprite.sprite.name);
                Print(row.ToString());
            }
            foreach (string label in Engine.GuiLabels)
                Print("  gui: \"" + label + "\"");
            foreach (GameObject go in shown)
            {
                foreach (AudioSource source in go.GetComponents<AudioSource>())
                {
                    if (source.enabled && source.isPlaying)
                        Print("  audio: " + (source.clip != null ? source.clip.name : "(no clip)") + (source.loop ? " (loop)" : ""));
                }
            }
        }

        /// <summary>The active objects under t, depth first in child order (so siblings list as #0, #1, ...).</summary>
        static void AddActive(Transform t, List<GameObject> into)
        {
            // An inactive object hides its whole subtree, so its children are never visited.
            if (!t.gameObject.activeInHierarchy)
                return;
            into.Add(t.gameObject);
            for (int i = 0; i < t.childCount; i++)
                AddActive(t.GetChild(i), into);
        }

        static bool Shows(GameObject go, out string text)
        {
            // Later checks overwrite text, so a UI Text wins over a GUIText, which wins over a
            // TextMesh. A TextMesh counts as shown even without an enabled renderer. Any enabled
            // Renderer makes an object show with no text.
            text = null;
            bool shows = false;
            TextMesh mesh = go.GetComponent<TextMesh>();
            if (mesh != null)
            {
                text = mesh.text;
                shows = true;
            }
            GUIText guiText = go.GetComponent<GUIText>();
            if (guiText != null && guiText.enabled)
            {
                text = guiText.text;
                shows = true;
            }
            UnityEngine.UI.Text uiText = go.GetComponent<UnityEngine.UI.Text>();
            if (uiText != null && uiText.enabled)
            {
                text = uiText.text;
                shows = true;
            }
            foreach (Renderer renderer in go.GetComponents<Renderer>())
            {
                if (renderer.enabled)
                    shows = true;
            }
            return shows;
        }

        static void Print(string line)
        {
            (Engine.Output ?? Console.WriteLine)(line);
        }
    }
}
