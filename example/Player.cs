// The start: does the Unity host's part. It builds the game's scene in code, as the editor would
// hold it, and runs it on the engine stand-in in stubs/ at 30 frames a second.
// Run: dotnet run -- [FILE.wav]   (FILE.wav, mono 16-bit PCM, is what the player blows into the
// microphone; without it no microphone is listed). Type Escape and Enter to press Escape.
// What would be seen goes to standard output; the log (Debug.Log) to standard error.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Player
{
    public static void Main(string[] args)
    {
        if (args.Length > 0) HearWav(args[0]);
        var (texts, leaf) = BuildScene();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                if (line.Trim() == nameof(KeyCode.Escape)) Input.Press(KeyCode.Escape);
        }) { IsBackground = true }.Start();

        var clock = Stopwatch.StartNew();
        string shown = null;
        int second = 0;
        while (Application.isPlaying)
        {
            Engine.Frame();
            if (Shown(texts) != shown) Console.WriteLine($"{Time.time,5:0.0}s shown: {shown = Shown(texts)}");
            if (Time.time >= second + 1)
            {
                second++;
                var p = leaf.transform.position;
                Console.WriteLine($"{Time.time,5:0.0}s leaf x {p.x,6:0.0} y {p.y,6:0.0} tilt {Tilt(leaf.transform),5:0.0} shown: {shown}");
            }
            var wait = TimeSpan.FromSeconds(Time.time) - clock.Elapsed;
            if (wait > TimeSpan.Zero) Thread.Sleep(wait);
        }
    }

    public static (GameObject[] texts, LeafFall leaf) BuildScene()
    {
        var texts = new[] { "TextInstructions", "TextTitle", "Text1", "Text2", "Text3", "Text4", "Text5", "Text6" }
            .Select(name => new GameObject(name)).ToArray();
        var progression = new GameObject("Texts").AddComponent<TextProgression>();
        foreach (var text in texts)
        {
            text.SetActive(false);
            typeof(TextProgression).GetField(text.name).SetValue(progression, text);
        }

        var mic = new GameObject("Mic");
        mic.AddComponent<MicSense>().audioSource1 = mic.AddComponent<AudioSource>();

        var leaf = new GameObject("Leaf").AddComponent<LeafFall>();
        leaf.Mic = mic;
        leaf.FallSpeed = 8;
        leaf.oscSecs = 2;
        leaf.oscDepth = 10;
        leaf.maxTilt = 30;
        leaf.drift = 20;
        leaf.blowUp = 40;
        return (texts, leaf);
    }

    public static string Shown(GameObject[] texts) => string.Join(" ", texts.Where(t => t.activeSelf).Select(t => t.name));

    public static double Tilt(Transform transform) => 2 * Math.Atan2(transform.rotation.z, transform.rotation.w) * 180 / Math.PI;

    static void HearWav(string path)
    {
        var wav = File.ReadAllBytes(path);
        int at = 12;
        while (Encoding.ASCII.GetString(wav, at, 4) != "data") at += 8 + BitConverter.ToInt32(wav, at + 4);
        var samples = new float[BitConverter.ToInt32(wav, at + 4) / 2];
        for (int i = 0; i < samples.Length; i++) samples[i] = BitConverter.ToInt16(wav, at + 8 + 2 * i) / 32768f;
        Microphone.Hear(samples, BitConverter.ToInt32(wav, 24));
    }
}
