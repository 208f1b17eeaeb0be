// The engine host: sets the data folder, registers the scenes and assets, loads StartScene, and
// carries out typed commands, running frames of the stand-in engine.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// The data folder gets its data subfolder and Application.dataPath is set before any scene
    /// loads. Scenes and assets are registered before StartScene is asked for. The closing Step
    /// gives the loaded scene its frames so its scripts start before the first command.
    /// </summary>
    public static void Setup(string dataDir)
    {
        Engine.Reset();
        Directory.CreateDirectory(Path.Combine(dataDir, "data"));
        Application.dataPath = Path.GetFullPath(dataDir);
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene("StartScene");
        Step();
    }

    /// <summary>An object by its path from a root object ("Canvas/Content/BtnStartGame").</summary>
    public static GameObject Find(string path)
    {
        // Example: "Canvas/Content/BtnStartGame" gives parts[0] "Canvas", matched against root
        // names, and "Content/BtnStartGame" is looked up under each match. Roots sharing a name
        // are tried in turn and the first holding the rest of the path wins. A one-part path
        // returns the root itself.
        string[] parts = path.Split('/');
        foreach (GameObject root in Engine.RootObjects().Where(r => r.name == parts[0]))
        {
            Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
            if (t != null)
                return t.gameObject;
        }
        return null;
    }

    /// <summary>Carries out one command and returns what it prints.</summary>
    public static string Execute(string line)
    {
        // At most three pieces, so the third keeps its inner spaces: "type
        // Canvas/Content/InputFieldNickName Happy Bear" types "Happy Bear". A blank line gives no
        // words and prints nothing.
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return "";
        string arg = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "click":
                return Act<Button>(arg, b => b.onClick.Invoke());
            case "toggle":
                return Act<Toggle>(arg, t => t.isOn = !t.isOn);
            case "type":
                string text = words.Length > 2 ? words[2] : "";
                // onEndEdit is raised after the text is set, so its listeners read a field that
                // already holds the new text.
                return Act<InputField>(arg, f => { f.text = text; f.onEndEdit.Invoke(text); });
            case "stick":
                EasyJoystick stick = UnityEngine.Object.FindObjectOfType<EasyJoystick>();
                if (stick == null)
                    return "no joystick in this scene";
                // With no numbers, "stick" sets (0, 0), the released position; "stick 1" leaves Y
                // at 0.
                stick.JoystickAxis = new Vector2(Number(arg), Number(words.Length > 2 ? words[2] : "0"));
                Step();
                return "";
            case "tap":
                Engine.PressMouseButton();
                Step();
                return "";
            case "key":
                if (!Enum.TryParse(arg, true, out KeyCode key))
                    return "unknown key " + arg;
                Engine.PressKey(key);
                Step();
                return "";
            case "pause":
            case "resume":
                // One case serves both words; the flag is true only for "pause".
                Engine.Pause(words[0] == "pause");
                Step();
                return "";
            case "wait":
                Engine.Run(Number(arg));
                return "";
            case "show":
                // The path is cut from the trimmed line, not taken from words[1], so a name with a
                // space stays whole: "show Main Camera" shows the root "Main Camera".
                return Show(arg == null ? null : line.Trim().Substring(words[0].Length).Trim());
            case "quit":
                Application.Quit();
                return "";
            default:
                return "unknown command " + words[0] + "; commands: click, toggle, type, stick, tap, key, pause, resume, wait, show, quit";
        }
    }

    /// <summary>
    /// A missing argument counts as 0; InvariantCulture reads "0.5" with a dot whatever the
    /// machine's locale.
    /// </summary>
    static float Number(string s) => float.Parse(s ?? "0", CultureInfo.InvariantCulture);

    /// <summary>
    /// Refusals come in order (no path or object, hidden by itself or a parent, lacking T) and
    /// return text without running a frame. Otherwise a frame runs even when the action threw, so
    /// what it changed is processed.
    /// </summary>
    static string Act<T>(string path, Action<T> action) where T : Component
    {
        GameObject go = path == null ? null : Find(path);
        if (go == null)
            return "no object " + path;
        if (!go.activeInHierarchy)
            return path + " is not shown";
        T target = go.GetComponent<T>();
        if (target == null)
            return path + " has no " + typeof(T).Name;
        try
        {
            action(target);
        }
        catch (Exception e)
        {
            // As the engine does for a UI event: the error is logged and the game goes on.
            Debug.LogException(e);
        }
        Step();
        return "";
    }

    /// <summary>One frame, and one more when a scene was loaded in it, so that its scripts start.</summary>
    static void Step()
    {
        int loads = Engine.LoadCount;
        Engine.Frame();
        if (Engine.LoadCount != loads)
            Engine.Frame();
    }

    static string Show(string path)
    {
        var sb = new StringBuilder();
        if (path == null)
        {
            // Roots named with a leading "[" are left out, such as the "[DOTween]" object the
            // tween driver makes.
            foreach (GameObject root in Engine.RootObjects())
                if (!root.name.StartsWith("["))
                    Show(root.transform, 0, sb);
        }
        else
        {
            GameObject go = Find(path);
            if (go == null)
                return "no object " + path;
            if (!go.activeInHierarchy)
                return path + " is not shown";
            Show(go.transform, 0, sb);
        }
        // Every listed line ends in a newline, so only the last one is trimmed.
        return sb.ToString().TrimEnd('\n');
    }

    static void Show(Transform t, int depth, StringBuilder sb)
    {
        // A blank label with nothing under it shows nothing on screen.
        if (!t.gameObject.activeInHierarchy || (t.GetComponent<Text>() is Text blank && blank.text == "" && t.childCount == 0))
            return;
        // Two spaces per level: listed from all roots, BtnStartGame under Canvas/Content is
        // indented four spaces.
        sb.Append(' ', depth * 2).Append(t.name);
        GameObject go = t.gameObject;
        if (go.GetComponent<Text>() is Text text && text.text != "")
            sb.Append(" \"").Append(text.text).Append('"');
        if (go.GetComponent<InputField>() is InputField field)
            sb.Append(" \"").Append(field.text).Append('"');
        if (go.GetComponent<Toggle>() is Toggle toggle)
            sb.Append(toggle.isOn ? " [on]" : " [off]");
        if (go.GetComponent<Image>() is Image image && image.sprite != null)
            sb.Append(" sprite ").Append(image.sprite.name);
        // UI objects, whose transform is a RectTransform, print no position. World objects add
        // their sprite, their alpha when below 1, position and scale to two decimals, and a
        // camera's orthographic size.
        if (!(t is RectTransform))
        {
            if (go.GetComponent<SpriteRenderer>() is SpriteRenderer sr)
            {
                if (sr.sprite != null)
                    sb.Append(" sprite ").Append(sr.sprite.name);
                if (sr.color.a < 1)
                    sb.Append(" alpha ").Append(sr.color.a.ToString("F2", CultureInfo.InvariantCulture));
            }
            Vector3 p = t.position, s = t.localScale;
            sb.Append(string.Format(CultureInfo.InvariantCulture, " at ({0:F2}, {1:F2}) scale ({2:F2}, {3:F2})", p.x, p.y, s.x, s.y));
            if (go.GetComponent<Camera>() is Camera camera)
                sb.Append(string.Format(CultureInfo.InvariantCulture, " size {0:F2}", camera.orthographicSize));
        }
        sb.Append('\n');
        // Children follow their parent depth-first, one level deeper, in the order the transform
        // enumerates them.
        foreach (Transform child in t)
            Show(child, depth + 1, sb);
    }
}
