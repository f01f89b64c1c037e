/*
 * Drives the splash and menu scenes with key and button commands and checks which screens show,
 * what the labels read, which sounds play and what is saved. The join and mute tests read
 * PlayerPrefs, the values the match scene later loads, so they fix the hand-over to StartMatch's
 * slot codes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : Play {
    [Fact]
    public void SplashLoadsTheMenuOneSecondAfterAKey() {
        Start(0);
        // The splash stays after Submit and 0.9 s, and the menu loads at 1 s.
        Run("Submit", "wait 0.9");
        Assert.Equal(0, Engine.Scene);
        Run("wait 0.1");
        Assert.Equal(1, Engine.Scene);
    }

    [Fact]
    public void NavigationChoosesAGameType() {
        Start(1);
        Run("Return");
        Assert.True(Shown("GameTypeScreen"));
        Assert.False(Shown("HomeScreen"));
        Assert.Equal("Control", TextOf("GameTypeText"));
        Run("D");
        Assert.Equal("Battle", TextOf("GameTypeText"));
        Assert.Equal(Find("HighlightPosition2").transform.position, Find("Highlight").transform.position);
        Assert.Equal(1, Count("hover"));
        // With two types, moving right from Battle wraps to Control, and the held axis then moves
        // back to Battle.
        Run("RightArrow");
        Assert.Equal("Control", TextOf("GameTypeText"));
        Run("HorizontalP1=-1", "wait 0.2", "HorizontalP1=0");
        Assert.Equal("Battle", TextOf("GameTypeText"));
        Run("Cancel");
        Assert.True(Shown("HomeScreen"));
        Assert.Equal("Start", TextOf("GameTypeText"));
        Run("A", "Submit");
        Assert.True(Shown("PlayerJoinScreen"));
        Assert.False(Shown("GameTypeScreen"));
    }

    [Fact]
    public void JoiningAndStartingSavesTheChoices() {
        Start(1);
        Run("A", "D", "Submit", "ReadyP1", "ReadyP2", "AddAi");
        Assert.True(Shown("P1Ready"));
        Assert.True(Shown("P2Ready"));
        Assert.True(Shown("P3AI"));
        Assert.True(Shown("P4Join"));
        Run("Submit");
        Assert.Equal(2, Engine.Scene);
        // Saved codes are game type 2 for Battle, 1 for each human, -1 for the computer and 0 for
        // the empty slot.
        Assert.Equal(new[] { 2, 1, 1, -1, 0 }, new[] { "GameType", "Player1", "Player2", "Player3", "Player4" }.Select(PlayerPrefs.GetInt));
    }

    [Fact]
    public void JoinScreenRules() {
        Start(1);
        // With only P2 ready, Submit does not start the match; later, P1 alone is enough.
        Run("A", "Submit", "ReadyP2", "Submit");
        Assert.Equal(1, Engine.Scene);
        // A slot the computer holds can't be readied by a human, and the attempt plays the error
        // sound.
        Run("AddAi", "ReadyP3");
        Assert.Equal(1, Count("error"));
        Assert.True(Shown("P3AI"));
        Assert.False(Shown("P3Ready"));
        // RemoveAi takes away the computer just added in slot 4 and leaves the one in slot 3.
        Run("AddAi", "RemoveAi");
        Assert.True(Shown("P3AI"));
        Assert.True(Shown("P4Join"));
        Assert.False(Shown("P4AI"));
        Run("Cancel");
        Assert.True(Shown("GameTypeScreen"));
        Assert.False(Shown("PlayerJoinScreen"));
        for (int i = 1; i <= 4; i++) {
            Assert.True(Find($"P{i}Join").activeSelf);
            Assert.False(Find($"P{i}Ready").activeSelf || Find($"P{i}AI").activeSelf);
        }
        Run("Submit", "ReadyP1", "Submit");
        // Leaving the join screen cleared the earlier choices, so only P1 is saved, with game type
        // 1.
        Assert.Equal(new[] { 1, 1, 0, 0, 0 }, new[] { "GameType", "Player1", "Player2", "Player3", "Player4" }.Select(PlayerPrefs.GetInt));
    }

    [Fact]
    public void MuteIsSavedAndReadInTheMatch() {
        Start(1);
        Run("M", "wait 0.02");
        Assert.Equal("muted", SpriteOf("MuteButton"));
        Assert.True(Find("Music").GetComponent<AudioSource>().mute);
        Assert.Equal(1, PlayerPrefs.GetInt("isMuted"));
        Run("A", "Submit");
        // Clicks are silent while muted.
        Assert.Equal(0, Count("click"));
        StartMatch(2, 1, 0, 0, 0);
        Run("wait 0.02");
        Assert.True(GameController.instance.IsMuted);
        Assert.Equal("muted", SpriteOf("MuteButton"));
        Start(1);
        Run("M", "A", "Submit");
        Assert.Equal("unmuted", SpriteOf("MuteButton"));
        Assert.Equal(0, PlayerPrefs.GetInt("isMuted"));
        Assert.Equal(1, Count("click"));
    }
}
