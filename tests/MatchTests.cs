/*
 * Plays whole matches through the Play helpers and checks what the match scene does with the saved
 * menu choices. Each test saves a game type and four slot codes with StartMatch, which loads scene
 * 2. It then advances time with "wait" commands and sends inputs as commands. Results are read
 * from scene objects by name, from PlayerMovement and GameController fields, and from the sound
 * log through Count. The first test fixes the two types: 1 has a 60 s timer, 3 health and the zone
 * shown; 2 has 45 s, 1 health and no zone.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests : Play {
    /// <summary>
    /// Resting place of the main camera: a kill moves the camera away from it, and it must be back
    /// there exactly 1.5 s after the shot.
    /// </summary>
    static readonly Vector3 cameraPlace = new Vector3(0, 0, -10);

    [Fact]
    public void SetupFollowsTheSavedChoices() {
        StartMatch(2, 1, 0, -1, 0);
        Run("wait 0.1");
        PlayerMovement p1 = Player("P1"), p3 = Player("P3");
        Assert.Equal(2, Engine.Objects.Count(g => g.GetComponent<PlayerMovement>() != null));
        Assert.True(p1.isHuman && !p3.isHuman);
        Assert.True(p1.anim.parameters["IsVik"] && p3.anim.parameters["IsChik"]);
        Assert.True(Distance(p1, Find("SpawnPoint1").transform) < 0.2f);
        Assert.True(Distance(p3, Find("SpawnPoint3").transform) < 1);
        Assert.True(Shown("P1Info") && !Shown("P2Info") && Shown("P3Info"));
        Assert.Equal("00:45", TextOf("CountdownTimer"));
        Assert.Equal(1, p1.CurrentHealth);
        Assert.Equal(2, GameController.instance.RespawnTimer);
        Assert.False(Shown("ControlZone"));
        Run("wait 0.5");
        // The human had no input, so moving more than 1 away from spawn point 3 shows the computer
        // player acting on its own.
        Assert.True(Distance(p3, Find("SpawnPoint3").transform) > 1);
        Run("wait 3.6");
        // P1 had no input during these waits, so the shoot and jump sounds logged by about 4.2 s
        // come from the computer player.
        Assert.True(Count("shoot") >= 1 && Count("jump") >= 1);

        StartMatch(1, 1, 1, 0, 0);
        Run("wait 0.1");
        Assert.Equal("00:60", TextOf("CountdownTimer"));
        Assert.Equal(3, Player("P2").CurrentHealth);
        Assert.Equal(4, GameController.instance.RespawnTimer);
        Assert.True(Shown("ControlZone"));
    }

    [Fact]
    public void AHumanWalksJumpsAndFires() {
        StartMatch(2, 1, 0, 0, 0);
        Run("wait 0.1");
        var p1 = Player("P1");
        var start = p1.transform.position;
        // HorizontalP1 stays at 1 through the 0.5 s wait and is set back to 0, so the later waits
        // run with no input.
        Run("HorizontalP1=1", "wait 0.5", "HorizontalP1=0");
        var walked = p1.transform.position;
        Assert.True(walked.x > start.x + 1);
        // Height is the distance from the origin, so a player standing on the ground reads about
        // 3.5 wherever they stand.
        Assert.InRange(Height(p1), 3.45f, 3.55f);
        Run("wait 0.2");
        Assert.Equal(walked, p1.transform.position);
        Run("JumpP1");
        Assert.True(Height(p1) > 4);
        Run("wait 1");
        Assert.InRange(Height(p1), 3.45f, 3.55f);
        Assert.Equal(1, Count("jump"));
        Run("Fire1P1");
        var shot = Find("Projectile(Clone)");
        Run("wait 0.5");
        Assert.True(Distance(shot.transform, p1) > 3);
        // More than 3 from the shooter, the shot still stays between 3.2 and 4 from the origin.
        Assert.InRange(Height(shot.transform), 3.2f, 4);
        Run("wait 0.5");
        Assert.True(shot == null);
        Assert.Equal(1, Count("shoot"));
    }

    [Fact]
    public void AShotScoresKillsAndThePlayerRespawns() {
        StartMatch(2, 1, 1, 0, 0);
        Run("wait 0.5", "Fire1P1");
        PlayerMovement p1 = Player("P1"), p2 = Player("P2");
        // Polls in 0.02 s steps for at most 2 s, so the checks below run right after P2 dies and
        // before any respawn.
        for (int i = 0; i < 100 && !p2.died; i++) {
            Run("wait 0.02");
        }
        Assert.Equal(1, p1.Score);
        Assert.Equal(0, p2.CurrentHealth);
        Assert.False(Shown("P2Life1"));
        Assert.Equal(1, Count("hit"));
        Assert.Equal(1, Count("death"));
        Assert.NotEqual(cameraPlace, Camera.main.transform.position);
        Assert.True(Height(p2) > 50);
        var particles = new[] { Find("HitParticles(Clone)"), Find("DeathParticles(Clone)") };
        Run("wait 1");
        Assert.All(particles, p => Assert.True(p == null));
        Assert.True(p2.died);
        // The 1 s and 1.1 s waits straddle the battle type's 2 s respawn timer: still dead after
        // the first, alive after the second.
        Run("wait 1.1");
        Assert.False(p2.died);
        Assert.Equal(1, p2.CurrentHealth);
        Assert.True(Shown("P2Life1"));
        Assert.Contains(Enumerable.Range(1, 4), i => Distance(p2, Find("SpawnPoint" + i).transform) < 1.1f);
    }

    [Fact]
    public void StandingInTheZoneScores() {
        // P1 has 2 points at 2.1 s without moving, so P1 starts inside the zone and gains about
        // one point per second there.
        StartMatch(1, 1, 0, 0, 0);
        Run("wait 2.1");
        var p1 = Player("P1");
        Assert.Equal(2, p1.Score);
        Assert.Equal("Points:2", TextOf("P1PointsText"));
        Assert.True(p1.Pluses.activeSelf);
        Assert.True(Find("ControlZone").transform.eulerAngles.z > 5);
        Run("HorizontalP1=1", "wait 1.5", "HorizontalP1=0", "wait 1.5");
        Assert.False(p1.Pluses.activeSelf);
        Assert.InRange(p1.Score, 2, 3);
    }

    [Fact]
    public void TheEndShowsTheResultAndLeadsBackToTheMenu() {
        StartMatch(2, 1, 1, 0, 0);
        // 0.5 + 44.6 s runs just past the 45 s battle timer, with P1's single kill already scored.
        Run("wait 0.5", "Fire1P1", "wait 44.6");
        Assert.Equal("Player 1", TextOf("ResultPlayer"));
        Assert.Equal("Score: 1", TextOf("ResultScore"));
        Assert.True(Shown("GameOverSplash"));
        Assert.False(Shown("GameResultScreen"));
        Run("wait 1", "A");
        Assert.True(Shown("GameResultScreen"));
        Assert.InRange(Find("Music").GetComponent<AudioSource>().volume, 0.09f, 0.101f);
        Assert.Equal(2, Engine.Scene);
        Run("wait 1", "A");
        Assert.Equal(1, Engine.Scene);
        // The menu keys choose Battle, ready P1 and start again; GameController.instance must then
        // be the new scene's controller, with a fresh timer.
        Run("A", "D", "Submit", "ReadyP1", "Submit", "wait 0.1");
        Assert.Equal(2, Engine.Scene);
        Assert.True(GameController.instance.gameObject == Find("GameController"));
        Assert.Equal("00:45", TextOf("CountdownTimer"));
        Run("Escape");
        Assert.True(Engine.Quit);
    }

    [Fact]
    public void MuteSilencesTheMatch() {
        StartMatch(2, 1, 0, 0, 0);
        Run("wait 0.5", "M");
        Assert.True(GameController.instance.IsMuted);
        Assert.Equal("muted", SpriteOf("MuteButton"));
        Assert.True(Find("Music").GetComponent<AudioSource>().mute);
        Assert.Equal(1, PlayerPrefs.GetInt("isMuted"));
        Run("JumpP1", "Fire1P1", "wait 1");
        Assert.Equal("", sounds.ToString());
        // More than a second after the muted shot, so firing works again, and the single shoot
        // sound must come after the unmute.
        Run("M", "Fire1P1");
        Assert.Equal("unmuted", SpriteOf("MuteButton"));
        Assert.Equal(0, PlayerPrefs.GetInt("isMuted"));
        Assert.Equal(1, Count("shoot"));
    }

    [Fact]
    public void EffectsPulseAndTurn() {
        StartMatch(2, 1, 0, 0, 0);
        Run("wait 0.1");
        var stars = Find("Stars").GetComponent<SpriteRenderer>();
        float alpha = stars.color.a, angle = Find("Sun").transform.eulerAngles.z;
        Run("wait 0.2");
        Assert.NotEqual(alpha, stars.color.a);
        Assert.InRange(stars.color.a, 0, 1);
        // The sun turns 10 degrees in 0.2 s, that is 50 degrees per second, checked to three
        // decimal places.
        Assert.Equal(angle + 10, Find("Sun").transform.eulerAngles.z, 3);
    }

    [Fact]
    public void ShootingRules() {
        StartMatch(2, 1, 1, 0, 0);
        Run("wait 0.5");
        PlayerMovement p1 = Player("P1"), p2 = Player("P2");
        // Five seconds of protection means P2's first hit must not cost health.
        p2.respawnProtTime = 5;
        Run("Fire1P1", "Fire1P1");
        Assert.Single(Engine.Objects, g => g.name == "Projectile(Clone)");
        Run("wait 1");
        Assert.Equal(1, Count("hit"));
        Assert.Equal(1, p2.CurrentHealth);
        Assert.Equal(1, p1.Score);
        Run("Fire1P1");
        var shot = Find("Projectile(Clone)");
        Run("wait 0.1");
        // Moving the shooter onto its own shot removes the shot, kills P1 and takes the point
        // back, from 1 to 0.
        p1.transform.position = shot.transform.position;
        Run("wait 0.02");
        Assert.True(shot == null);
        Assert.Equal(0, p1.Score);
        Assert.True(p1.died);
    }

    [Fact]
    public void JumpOnlyFromTheGround() {
        StartMatch(2, 1, 0, 0, 0);
        Run("wait 0.1", "JumpP1");
        var p1 = Player("P1");
        float height = Height(p1);
        Run("JumpP1");
        Assert.True(Height(p1) < height);
        Assert.Equal(1, Count("jump"));
    }

    static void EndNow() {
        // No time left ends the match on the next 0.02 s step.
        GameController.instance.GameTimer = 0;
        Run("wait 0.02");
    }

    [Fact]
    public void TheResultNamesTheTopScorersSlotAndScore() {
        StartMatch(2, 1, 0, 1, 0);
        Run("wait 0.1");
        // The winner is named by slot number (3), not by place in the player list.
        Player("P3").Score = 2;
        EndNow();
        Assert.Equal("Player 3", TextOf("ResultPlayer"));
        Assert.Equal("Score: 2", TextOf("ResultScore"));

        StartMatch(2, 1, 0, 0, 0);
        Run("wait 0.1");
        Player("P1").Score = -1;
        EndNow();
        Assert.Equal("Player 1", TextOf("ResultPlayer"));
        Assert.Equal("Score: -1", TextOf("ResultScore"));

        StartMatch(2, 1, 1, 0, 0);
        Run("wait 0.1");
        EndNow();
        Assert.Equal("DRAW!", TextOf("ResultPlayer"));
        Assert.Equal("0 Points!", TextOf("ResultScore"));
    }

    [Fact]
    public void ControlShowsThreeLifeIconsForEveryPlayer() {
        StartMatch(1, 1, 1, 0, 0);
        Run("wait 0.02");
        Assert.All(new[] { "P1", "P2" }, p => Assert.True(Shown(p + "Life1") && Shown(p + "Life2") && Shown(p + "Life3")));
    }

    [Fact]
    public void TheCameraIsBackInPlaceAfterADeath() {
        StartMatch(2, 1, 1, 0, 0);
        Run("wait 0.5", "Fire1P1", "wait 1.5");
        Assert.True(Player("P2").died);
        Assert.Equal(cameraPlace, Camera.main.transform.position);
    }
}
