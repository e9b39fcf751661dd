/*
 * Stand-in for the Unity engine: application, input set by the host for one frame, log, sound
 * sources with no sound device, animator values, PlayerPrefs kept in a file under
 * persistentDataPath, and coroutine waits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public enum RuntimePlatform { LinuxPlayer = 13, IPhonePlayer = 8 }
    public enum KeyCode { Escape = 27 }

    public static class Application {
        public static string persistentDataPath = "";   // set by the host
        /// <summary>
        /// This stub always reports LinuxPlayer; Unity reports the platform the game runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static void LoadLevel(string name) { SceneManager.pendingLevel = name; }
        /// <summary>
        /// This stub prints the address instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
    }

    public static class Input {
        public static Vector3 mousePosition;
        public static bool mouseDown, mouseUp, escapeDown;   // set by the host for one frame

        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
        public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && escapeDown; }
        internal static void Clear() { mouseDown = mouseUp = escapeDown = false; }
    }

    public static class Debug {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public class AudioSource : Behaviour {
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    // A trigger is kept as a bool that stays set.
    public class Animator : Behaviour {
        readonly Dictionary<string, bool> values = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) { values[name] = value; }
        public void SetTrigger(string name) { values[name] = true; }
        public bool GetBool(string name) { return values.TryGetValue(name, out bool value) && value; }
    }

    public static class PlayerPrefs {
        static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, int> Read() {
            if (!File.Exists(file)) return new Dictionary<string, int>();
            return File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));
        }

        public static int GetInt(string key, int defaultValue) {
            return Read().TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) {
            Dictionary<string, int> prefs = Read();
            prefs[key] = value;
            // Every SetInt writes the file at once, where Unity keeps the value in memory until
            // PlayerPrefs.Save or quitting.
            File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public class WaitForSeconds {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }
}
