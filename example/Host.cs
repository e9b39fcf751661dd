/*
 * Runs the example's commands against the engine stand-in, one a line: load, wait, tap, drag, key,
 * click, show, hide, pause and print. Screen positions are pixels of a 1920x1080 screen, from the
 * bottom left as Unity counts them. Frames run at 60 a second, in real time unless realTime is off.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host {
    public static bool realTime = true;
    const float frameTime = 1f / 60;
    static readonly Stopwatch clock = Stopwatch.StartNew();

    /// <summary>
    /// Screen size is set before any scene is built, since Scenes.Igra sizes its capture camera
    /// from it.
    /// </summary>
    public static void Start(string persistentDataPath) {
        Screen.width = 1920;
        Screen.height = 1080;
        Scenes.Register();
        SceneManager.Reset(persistentDataPath);
        Run("load izborSoba");
    }

    public static void Frames(int count) {
        for (int i = 0; i < count; i++) {
            // The deadline is taken before the frame, so the frame's own work counts in its 1/60
            // s; a slow frame gets no sleep and the run falls behind rather than dropping frames.
            double due = clock.Elapsed.TotalSeconds + frameTime;
            SceneManager.Frame(frameTime);
            double rest = due - clock.Elapsed.TotalSeconds;
            if (realTime && rest > 0) Thread.Sleep(TimeSpan.FromSeconds(rest));
        }
    }

    public static void Run(string line) {
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try {
            // An unknown word leaves the switch and is reported below; a missing argument or a bad
            // number throws, and the catch reports it.
            switch (a.Length == 0 ? "" : a[0]) {
                case "": return;
                // The frame that loads the scene, then the new scene's first one.
                case "load": Application.LoadLevel(a[1]); Frames(2); return;
                // wait 0.5 runs 30 frames; wait 1.25 runs 75.
                case "wait": Frames((int)Math.Round(Number(a[1]) * 60)); return;
                case "tap":
                    Pointer(Number(a[1]), Number(a[2]), true);
                    Pointer(Number(a[1]), Number(a[2]), false);
                    return;
                case "drag":
                    Pointer(Number(a[1]), Number(a[2]), true);
                    // Ten equal steps follow the press, one frame each. drag 100 100 200 300
                    // passes (110, 120) and (120, 140), ends on (200, 300) and releases there,
                    // twelve frames in all.
                    for (int i = 1; i <= 10; i++) {
                        Input.mousePosition = new Vector3(Number(a[1]) + (Number(a[3]) - Number(a[1])) * i / 10, Number(a[2]) + (Number(a[4]) - Number(a[2])) * i / 10, 0);
                        Frames(1);
                    }
                    Pointer(Number(a[3]), Number(a[4]), false);
                    return;
                // key with anything but Escape fails the guard and is reported as unreadable.
                case "key" when a[1] == "Escape": Input.escapeDown = true; Frames(1); return;
                case "click": Click(a[1], a.Length > 2 ? a[2] : null); return;
                // The name is the rest of the trimmed line after the command and one space, so
                // names with spaces work. A name not found makes First throw, and the catch
                // reports it.
                case "show": case "hide": Any(line.Trim().Substring(5)).SetActive(a[0] == "show"); Frames(1); return;
                // Pause(true) and Pause(false) come back to back with no frame between.
                case "pause": SceneManager.Pause(true); SceneManager.Pause(false); Frames(1); return;
                case "print": Print(Any(line.Trim().Substring(6))); return;
            }
        } catch (Exception e) {
            Console.WriteLine("can't read: " + line + " (" + e.Message + ")");
            return;
        }
        Console.WriteLine("can't read: " + line);
    }

    /// <summary>
    /// Invariant culture makes a dot the decimal mark on any machine.
    /// </summary>
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static void Pointer(float x, float y, bool down) {
        Input.mousePosition = new Vector3(x, y, 0);
        if (down) Input.mouseDown = true;
        else Input.mouseUp = true;
        Frames(1);
    }

    // Finds an object by name, active or not; an active one first.
    static GameObject Any(string name) { return SceneManager.objects.OrderBy(go => !go.activeInHierarchy).First(go => go.name == name); }

    // A UI button: calls the public method of that name on the active script that has it, unless
    // ForegroundBlockAll blocks raycasts.
    static void Click(string method, string arg) {
        // Without an object of that name, nothing blocks the click.
        GameObject block = GameObject.Find("ForegroundBlockAll");
        if (block != null && block.GetComponent<CanvasGroup>().blocksRaycasts) {
            Console.WriteLine("blocked");
            return;
        }
        // Components of active objects are tried in object order, then component order. The method
        // must be public and declared outside the assembly that defines MonoBehaviour. No match
        // makes First throw, which Run reports.
        MonoBehaviour target = SceneManager.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<MonoBehaviour>())
            .First(m => m.GetType().GetMethod(method) != null && m.GetType().GetMethod(method).DeclaringType.Assembly != typeof(MonoBehaviour).Assembly);
        MethodInfo info = target.GetType().GetMethod(method);
        try {
            // Each parameter gets the same argument text converted to its type, so click
            // SetDialogResult True passes true; a method without parameters ignores the argument.
            info.Invoke(target, info.GetParameters().Select(p => Convert.ChangeType(arg, p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
        } catch (TargetInvocationException e) {
            Console.WriteLine("Exception in " + target.GetType().Name + "." + method + ": " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
        }
        // The frame runs even after the called method threw.
        Frames(1);
    }

    static void Print(GameObject go) {
        string s = go.name + ": position " + go.transform.position + " active " + go.activeInHierarchy + " layer " + go.layer;
        if (go.transform is RectTransform rect) s += " anchoredPosition " + rect.anchoredPosition;
        if (go.GetComponent<Text>() != null) s += " text \"" + go.GetComponent<Text>().text + "\"";
        if (go.GetComponent<Image>() != null) s += " image " + Describe(go.GetComponent<Image>().sprite) + " " + go.GetComponent<Image>().color;
        if (go.GetComponent<RawImage>() != null) s += " rawImage " + Describe(go.GetComponent<RawImage>().texture);
        if (go.GetComponent<SpriteRenderer>() != null) s += " sprite " + Describe(go.GetComponent<SpriteRenderer>().sprite);
        Console.WriteLine(s);
    }

    /// <summary>
    /// Trim drops the space left at an end when a name is empty.
    /// </summary>
    static string Describe(Sprite sprite) { return sprite == null ? "none" : (sprite.name + " " + Describe(sprite.texture)).Trim(); }
    static string Describe(Texture texture) { return texture == null ? "none" : (texture.name + " " + texture.width + "x" + texture.height).Trim(); }
}
