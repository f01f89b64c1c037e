// The three scenes, built in code as the engine's scene files would hold them: objects, components and
// the Inspector values the scripts read. Art is a blank placeholder: a sprite or clip with a name only.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Each builder only creates objects. The GameObject constructor adds every one to the engine's
/// list. After the builder returns, Engine.Load sends Awake to the scripts on active objects, and
/// Start waits for the first Engine.Frame. Objects made inactive get neither until they and all
/// their parents are active.
/// </summary>
public static class Scenes {
    // Scene 0: the splash.
    public static void Splash() {
        MainCamera();
        // ControllerScreen sits on the same object as the picture, so that image is the one its
        // GetComponent calls find.
        Picture("ControllerScreen", "controller").gameObject.AddComponent<ControllerScreen>();
    }

    // Scene 1: home, game type and player join screens, music and the mute button.
    public static void Menu() {
        MainCamera();
        // EventSystem's Awake stores it in EventSystem.current. Load sends every Awake before any
        // Start, so scripts can read current from Start on.
        Make("EventSystem").AddComponent<EventSystem>();
        var menu = Make("Menu").AddComponent<MenuBehaviour>();
        menu.gameObject.AddComponent<AudioSource>();
        menu.clickSound = Clip("click");
        menu.hoverSound = Clip("hover");
        menu.errorSound = Clip("error");
        menu.readySound = Clip("ready");
        menu.unreadySound = Clip("unready");
        menu.MaxIndex = 1;
        menu.HomeScreen = Picture("HomeScreen", "home").gameObject;
        // An inactive screen hides its children too, because activeInHierarchy checks every
        // parent. The highlights and join pictures below stay out of View until their screen is
        // switched on.
        menu.GameTypeScreen = Picture("GameTypeScreen", "gametype", null, false).gameObject;
        menu.PlayerJoinScreen = Picture("PlayerJoinScreen", "playerjoin", null, false).gameObject;
        menu.GameTypeText = Label("GameTypeText", "Start");
        // These positions are local to GameTypeScreen, which sits at the origin, so (-2, 0) and
        // (2, 0) are also world positions. Highlight starts on HighlightPosition1.
        menu.highlightPosition1 = Make("HighlightPosition1", menu.GameTypeScreen.transform, -2, 0);
        menu.highlightPosition2 = Make("HighlightPosition2", menu.GameTypeScreen.transform, 2, 0);
        menu.highlight = Make("Highlight", menu.GameTypeScreen.transform, -2, 0);
        // The SpriteRenderer is what makes View print the highlight's position once its screen is
        // active.
        menu.highlight.AddComponent<SpriteRenderer>();
        // Set needs public fields Player1JoinObj, Player1ReadyObj, Player1AIObj and so on up to 4
        // on the menu. Each player's join picture starts shown, and its ready and AI pictures
        // start hidden.
        for (int i = 1; i <= 4; i++) {
            Set(menu, $"Player{i}JoinObj", Picture($"P{i}Join", "join", menu.PlayerJoinScreen.transform).gameObject);
            Set(menu, $"Player{i}ReadyObj", Picture($"P{i}Ready", "ready", menu.PlayerJoinScreen.transform, false).gameObject);
            Set(menu, $"Player{i}AIObj", Picture($"P{i}AI", "ai", menu.PlayerJoinScreen.transform, false).gameObject);
        }
        var music = Make("Music");
        // View reads the AudioSource beside MenuMusic for its muted or playing state and its
        // volume, so the Music object needs one.
        music.AddComponent<AudioSource>();
        music.AddComponent<MenuMusic>().mb = menu;
        var mute = MuteButton<MenuMuteButton>();
        mute.menuBehaviour = menu;
    }

    // Scene 2: the planet, the player, shot and particle prefabs, the GameController and its UI.
    public static void Match() {
        MainCamera();
        Make("EventSystem").AddComponent<EventSystem>();
        var earth = Make("Earth");
        earth.tag = "Earth";
        earth.layer = LayerMask.NameToLayer("Ground");
        // The planet is a circle of radius 3 at the origin. The spawn points below sit 3.6 from
        // its centre, which is 0.6 above this circle.
        earth.AddComponent<CircleCollider2D>().radius = 3;
        earth.AddComponent<SpriteRenderer>();

        // The shot is built as a normal object, then turned into a prefab. It stays in the
        // engine's list but is left out of View and gets no script messages; copies made with
        // Instantiate are ordinary scene objects.
        var shot = Make("Projectile");
        shot.tag = "Projectile";
        shot.AddComponent<Rigidbody2D>();
        shot.AddComponent<CircleCollider2D>().radius = 0.15f;
        shot.AddComponent<SpriteRenderer>();
        var flight = shot.AddComponent<ProjectileBehavior>();
        flight.EarthsGravity = 20;
        flight.TimeToLive = 1;
        Engine.Prefab(shot);

        var body = Make("Player");
        body.tag = "Player";
        body.AddComponent<Rigidbody2D>();
        body.AddComponent<CircleCollider2D>();
        body.AddComponent<Animator>();
        body.AddComponent<AudioSource>();
        body.AddComponent<SpriteRenderer>();
        var player = body.AddComponent<PlayerMovement>();
        player.EarthsGravity = 100;
        player.Speed = 150;
        player.JumpForce = 850;
        player.ProjectileSpeed = 400;
        player.WeaponCooldown = 0.5f;
        player.Projectile = shot;
        // GroundCheck, ProjectileSpawnPoint and Pluses are children of the player, so each
        // Instantiate copy has its own three and these fields point at them. Projectile,
        // HitParticles and DeathParticles lie outside the player's tree, so every copy keeps
        // pointing at the same prefabs.
        player.GroundCheck = Make("GroundCheck", body.transform, 0, -0.6f).transform;
        player.ProjectileSpawnPoint = Make("ProjectileSpawnPoint", body.transform, 0.7f, 0).transform;
        player.Pluses = Make("Pluses", body.transform, 0, 0.9f);
        player.Pluses.AddComponent<SpriteRenderer>();
        player.HitParticles = Particles("HitParticles");
        player.DeathParticles = Particles("DeathParticles");
        player.jumpSound = Clip("jump");
        player.hitSound = Clip("hit");
        player.shootSound = Clip("shoot");
        player.DeathSound = Clip("death");
        // Prefab marks only the children that exist when it is called, so it must come after
        // GroundCheck, ProjectileSpawnPoint and Pluses are made.
        Engine.Prefab(body);

        var game = Make("GameController").AddComponent<GameController>();
        game.Playerbase = body;
        game.Earth = earth;
        // The four spawn points lie on the axes, 3.6 from the planet's centre: above, right, below
        // and left.
        game.SpawnPoints = new List<GameObject> { Make("SpawnPoint1", null, 0, 3.6f), Make("SpawnPoint2", null, 3.6f, 0), Make("SpawnPoint3", null, 0, -3.6f), Make("SpawnPoint4", null, -3.6f, 0) };
        game.RespawnTimer = 4;
        game.GameoverInputTimer = 2;
        game.CountdownTimer = Label("CountdownTimer", "");
        for (int i = 1; i <= 4; i++) {
            // Each panel starts hidden. Set needs public fields on the controller named like
            // P1Info, P1ScoreText, P1PointsText and P1Life1 to P4Life3.
            var panel = Picture($"P{i}Info", "panel", null, false).transform;
            Set(game, $"P{i}Info", panel.gameObject);
            Set(game, $"P{i}ScoreText", Label($"P{i}ScoreText", "", panel));
            Set(game, $"P{i}PointsText", Label($"P{i}PointsText", "", panel));
            for (int life = 1; life <= 3; life++) {
                // Only the first heart of each panel starts active, so a shown panel shows one
                // heart until the other two are switched on.
                Set(game, $"P{i}Life{life}", Picture($"P{i}Life{life}", "heart", panel, life == 1).gameObject);
            }
        }
        game.ControlZone = Make("ControlZone");
        game.ControlZone.AddComponent<ZoneBehaviour>().RotationSpeed = 0.1f;
        // Zone hangs 3.5 above ControlZone. Turning ControlZone swings Zone round the origin,
        // because a child's world position is its offset turned by the parent's angle: at 90
        // degrees, Zone sits at (-3.5, 0).
        var zone = Make("Zone", game.ControlZone.transform, 0, 3.5f);
        zone.tag = "Zone";
        zone.AddComponent<SpriteRenderer>();
        var area = zone.AddComponent<CircleCollider2D>();
        area.radius = 1.2f;
        area.isTrigger = true;
        game.GameOverSplash = Picture("GameOverSplash", "gameover", null, false).gameObject;
        game.ResultPlayer = Label("ResultPlayer", "", game.GameOverSplash.transform);
        game.ResultScore = Label("ResultScore", "", game.GameOverSplash.transform);
        game.GameResultScreen = Picture("GameResultScreen", "result", null, false).gameObject;

        // The returned script is not kept, because this mute button gets no link to set.
        MuteButton<MuteButtonScript>();
        var music = Make("Music");
        music.AddComponent<AudioSource>();
        // As with the menu music, View reads this AudioSource to print the muted or playing state
        // and the volume.
        music.AddComponent<GameOverVolume>();
        var stars = Make("Stars", null, 0, 6);
        stars.AddComponent<SpriteRenderer>();
        stars.AddComponent<SimpleFade>().speed = 1;
        var sun = Make("Sun", null, 6, 6);
        sun.AddComponent<SpriteRenderer>();
        sun.AddComponent<SimpleRotation>().RotationSpeed = 1;
    }

    /// <summary>
    /// The parent is set before localPosition, so x and y are taken relative to the parent. The
    /// constructor has already added the object to the engine's list, and active only sets the
    /// object's own flag.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, bool active = true) {
        var g = new GameObject(name);
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, 0);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// The sprite is a bare object carrying only a name, which View prints in brackets.
    /// </summary>
    static Image Picture(string name, string sprite, Transform parent = null, bool active = true) {
        var image = Make(name, parent, 0, 0, active).AddComponent<Image>();
        image.sprite = new Sprite { name = sprite };
        return image;
    }

    static Text Label(string name, string text, Transform parent = null) {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The stub speaker prints this name when the clip plays on an unmuted source.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>
    /// The MainCamera tag is how Camera.main finds this camera, as the first active object with
    /// that tag. View prints only x and y, so the z of -10 never shows.
    /// </summary>
    static void MainCamera() {
        var camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
    }

    /// <summary>
    /// Prefab runs before the ParticleSystem is added, which works because it marks the object, not
    /// its components. Instantiate on the returned component copies the whole object and gives back
    /// the copy's ParticleSystem.
    /// </summary>
    static ParticleSystem Particles(string name) {
        var g = Make(name);
        g.AddComponent<ParticleSystemKill>().AutoPlay = true;
        Engine.Prefab(g);
        return g.AddComponent<ParticleSystem>();
    }

    // The mute button, with the muted and unmuted sprites on two hidden images.
    static T MuteButton<T>() where T : MonoBehaviour, new() {
        var image = Picture("MuteButton", "unmuted");
        var script = image.gameObject.AddComponent<T>();
        Set(script, "muteButton", image.gameObject.AddComponent<Button>());
        Set(script, "MuteImage", Picture("MuteImage", "unmuted", image.transform, false).gameObject);
        Set(script, "MutedImage", Picture("MutedImage", "muted", image.transform, false).gameObject);
        return script;
    }

    // As the engine fills a script's fields from the scene file.
    static void Set(object script, string field, object value) {
        // GetField finds public fields only. A name that matches none gives null and the call
        // throws; a value of the wrong type throws as well.
        script.GetType().GetField(field).SetValue(script, value);
    }
}
