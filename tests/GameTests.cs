using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Hear goes after Engine.NewScene, which clears the sound; null leaves no microphone listed,
    /// while an empty array lists a silent one.
    /// </summary>
    static (GameObject[] texts, LeafFall leaf) NewScene(float[] sound = null)
    {
        Engine.NewScene();
        if (sound != null) Microphone.Hear(sound, 4000);
        return Player.BuildScene();
    }

    /// <summary>
    /// Steps whole frames of 1/30 s and stops at the first frame whose time reaches seconds; a
    /// target below the current time runs nothing.
    /// </summary>
    static void RunUntil(float seconds)
    {
        while (Time.time < seconds) Engine.Frame();
    }

    // Every sample at ±amplitude, so each recording's level is amplitude squared.
    static float[] Tone(float seconds, float amplitude) =>
        Enumerable.Range(0, (int)(seconds * 4000)).Select(i => i % 2 == 0 ? amplitude : -amplitude).ToArray();

    [Fact]
    public void Texts_show_in_sequence()
    {
        var (texts, _) = NewScene();
        var expected = new List<(float, string)>
            { (0.5f, "TextInstructions"), (7.7f, "TextInstructions"), (8.7f, ""), (14.7f, ""), (15.7f, "Text1"), (16.7f, "TextTitle Text1"), (20.7f, "TextTitle") };
        // For k = 2 the title shows with Text2 at 21.7 s and alone again at 28.7 s; each later
        // text comes eight seconds after the one before.
        for (int k = 2; k <= 6; k++) expected.AddRange(new[] { (5.7f + 8 * k, "TextTitle Text" + k), (12.7f + 8 * k, "TextTitle") });
        foreach (var (time, shown) in expected)
        {
            RunUntil(time);
            Assert.Equal(shown, Player.Shown(texts));
        }
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)] // no microphone listed: MicSense fails to start and the game goes on
    public void Leaf_falls_and_sways_with_a_silent_or_no_microphone(bool listed)
    {
        var (_, leaf) = NewScene(listed ? new float[0] : null);
        RunUntil(1);
        Assert.InRange(Player.Tilt(leaf.transform), -30, -1);
        RunUntil(3);
        Assert.InRange(Player.Tilt(leaf.transform), 1, 30);
        RunUntil(10);
        Assert.InRange(leaf.transform.position.y, -85, -75);
    }

    [Fact]
    public void Blowing_lifts_the_leaf()
    {
        var (_, leaf) = NewScene(Tone(2, 0.5f));
        RunUntil(2);
        Assert.InRange(leaf.transform.position.y, 20, 100);
    }

    [Theory]
    [InlineData(0f, 0.05f)]   // a faint sound at first
    [InlineData(0.8f, 0.24f)] // a softer blow after a loud one: it would lift the leaf on its own
    public void A_sound_under_a_tenth_of_the_loudest_so_far_does_not_lift_the_leaf(float loud, float soft)
    {
        // One second of loud sound, then two of soft; the drop is measured from 1.5 s, inside the
        // soft part, to 3 s.
        var (_, leaf) = NewScene(Tone(1, loud).Concat(Tone(2, soft)).ToArray());
        leaf.oscDepth = 0;
        RunUntil(1.5f);
        float y = leaf.transform.position.y;
        RunUntil(3);
        Assert.InRange(leaf.transform.position.y - y, -12.5f, -11.5f);
    }

    [Fact]
    public void Escape_or_falling_past_minus_500_ends_the_game()
    {
        NewScene();
        RunUntil(1);
        Assert.True(Application.isPlaying);
        // The press is queued and only reaches GetKeyDown through Input.NextFrame, so one more
        // frame is enough.
        Input.Press(KeyCode.Escape);
        Engine.Frame();
        Assert.False(Application.isPlaying);

        var (_, leaf) = NewScene();
        // One unit above the limit, so any fall during the first second should end the game.
        leaf.transform.position = new Vector3(0, -499, 0);
        RunUntil(1);
        Assert.False(Application.isPlaying);
    }
}
