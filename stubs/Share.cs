/*
 * Stand-in for the phone's share sheet and picture gallery: a shared file is printed, and the
 * gallery is a folder under persistentDataPath.
 */
using System.IO;
using UnityEngine;

public class Share {
    public static void ShareScreenshot(string path) {
        if (!File.Exists(path)) throw new FileNotFoundException("Nothing to share at " + path);
        Debug.Log("share sheet: " + path);
    }

    public static string ReturnGalleryFolder() {
        return Directory.CreateDirectory(Application.persistentDataPath + "/Gallery").FullName;
    }

    public static void RefreshGalleryFolder(string path) {
        Debug.Log("gallery refreshed: " + path);
    }
}
