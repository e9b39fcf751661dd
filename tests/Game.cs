/*
 * Each test starts from a reset engine, its own persistentDataPath and the example's start, then
 * runs the example's commands; what the scripts print is kept for the test to read.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Game : IDisposable {
    protected readonly string data = Path.Combine(Path.GetTempPath(), "dollhouse-" + Guid.NewGuid().ToString("N"));
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected Game() {
        // Nothing listens on port 1: the cross-promotion finds no server unless a test starts one.
        Environment.SetEnvironmentVariable("WWW_HOST", "127.0.0.1:1");
        Console.SetOut(output);
        Host.realTime = false;
        Shop.RemoveAds = 0;
        ZenvirixCMS.Instance.requests.Clear();
        RoomSelect.bSplash = true;
        Directory.CreateDirectory(data);
        Host.Start(data);
    }

    public void Dispose() {
        SceneManager.Reset(data);
        Console.SetOut(console);
        Directory.Delete(data, true);
    }

    protected void Run(params string[] commands) {
        foreach (string command in commands) Host.Run(command);
    }

    protected string Output { get { return output.ToString(); } }
    protected string Scene { get { return Output.Split('\n').Last(l => l.StartsWith("scene: ")).Substring(7).Trim(); } }

    protected static T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

    // The screen pixel of a world point in a room, where ScreenSize makes the view 13.22 units wide.
    protected static string At(float x, float y) {
        return string.Format(CultureInfo.InvariantCulture, "{0} {1}", 960 + x * 960 / 6.61f, 540 + y * 960 / 6.61f);
    }

    protected static Texture2D Png(string path) {
        Texture2D texture = new Texture2D(2, 2);
        Assert.True(texture.LoadImage(File.ReadAllBytes(path)));
        return texture;
    }

    // Runs frames until the condition holds, giving background requests time to answer.
    protected static void WaitFor(Func<bool> condition) {
        for (int i = 0; i < 1000 && !condition(); i++) {
            Host.Frames(1);
            Thread.Sleep(10);
        }
        Assert.True(condition());
    }
}
