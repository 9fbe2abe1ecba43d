// Unity's part (the start): the four scenes, built in code with the objects and Inspector values their scripts need.
// Art is a blank placeholder: clips and materials have names and nothing more. There is no parenting.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Builds the four scenes in code, creating each object and filling the Inspector fields its
/// scripts read, and hands each builder to SceneManager so it runs whenever that scene is opened.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Each builder is stored by name, and registering a name again replaces the earlier builder.
    /// Nothing is built here: a builder runs only when its scene opens, so every visit to a scene
    /// starts from fresh objects.
    /// </summary>
    public static void Register()
    {
        SceneManager.Register("IntroScreen", () =>
        {
            Make("IntroScreenManager").AddComponent<IntroScreenManager>();
            // CanvasScaleSine sits on the text's own object, because objects here have no parents.
            Text("Press any key").gameObject.AddComponent<CanvasScaleSine>();
        });
        SceneManager.Register("TestScene", TestScene);
        SceneManager.Register("DeathScreen", () =>
        {
            Make("DeathSceneManager").AddComponent<DeathSceneManager>();
            Text("You died. Press any key");
        });
        SceneManager.Register("WinScreen", () =>
        {
            Make("WinSceneController").AddComponent<WinSceneController>();
            Text("You win! Press any key");
        });
    }

    /// <summary>
    /// Every object starts at height 0.5, with x and z defaulting to the origin. For example,
    /// Make("Spawn Point", -8, 8) lands at (-8, 0.5, 8). The nested initializer sets the position
    /// on the object's existing transform rather than replacing it.
    /// </summary>
    static GameObject Make(string name, float x = 0, float z = 0, string tag = "Untagged") =>
        new GameObject(name) { tag = tag, transform = { position = new Vector3(x, 0.5f, z) } };

    /// <summary>
    /// The object is named after the string it shows, and it stands alone rather than under a
    /// canvas.
    /// </summary>
    static TextMeshProUGUI Text(string text)
    {
        var t = Make(text).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// A clip is only a name, with no audio data.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>
    /// With no clip, the source has no clip of its own. The game controller's and the holes'
    /// sources are made this way, and their clips are kept in separate fields.
    /// </summary>
    static AudioSource Source(GameObject go, AudioClip clip = null)
    {
        var source = go.AddComponent<AudioSource>();
        source.clip = clip;
        return source;
    }

    /// <summary>
    /// Deactivating the object keeps it in the scene as a template: an inactive object's behaviours
    /// get no Start, Update or messages.
    /// </summary>
    static GameObject Prefab(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    static void TestScene()
    {
        var player = Make("Player", tag: "Player");
        player.AddComponent<Rigidbody>();
        player.AddComponent<Collider>();
        var health = player.AddComponent<Health>();
        health.healthPoints = new[] { Make("Health Point 1").AddComponent<Image>(), Make("Health Point 2").AddComponent<Image>(), Make("Health Point 3").AddComponent<Image>() };
        // The bullet is built before the PlayerController so it can become that controller's
        // prefab. Its trigger collider makes a touch call Bullet.OnTriggerEnter.
        var bullet = Make("Bullet");
        bullet.AddComponent<Bullet>();
        var bulletCollider = bullet.AddComponent<Collider>();
        bulletCollider.isTrigger = true;
        bulletCollider.radius = 0.2f;
        var playerController = player.AddComponent<PlayerController>();
        playerController.bulletPrefab = Prefab(bullet);
        // Bullets spawn from the player's own transform.
        playerController.bulletSpawnPoint = player.transform;
        playerController.playerHitSound = Clip("player hit");
        playerController.health = health;
        playerController.animator = player.AddComponent<Animator>();
        player.AddComponent<FootstepScript>().footsteps = Source(player, Clip("footstep"));

        var smoothCamera = Make("Main Camera").AddComponent<SmoothCamera>();
        // The camera starts 12 units above the origin and 8 units behind it on z.
        smoothCamera.transform.position = new Vector3(0, 12, -8);
        smoothCamera.player = player.transform;

        // Each bubble's tag is its colour, so the three bubble prefabs carry the tags White,
        // Orange and Purple.
        GameObject Bubble(string colour)
        {
            var bubble = Make(colour + " Bubble", tag: colour);
            bubble.AddComponent<Rigidbody>();
            bubble.AddComponent<Collider>();
            bubble.AddComponent<BubbleController>().popSounds = new[] { Clip("pop 1"), Clip("pop 2") };
            return Prefab(bubble);
        }
        // The bubbles and the particle prefab are built before the Enemy function runs, because
        // every enemy prefab points at these same objects.
        GameObject white = Bubble("White"), orange = Bubble("Orange"), purple = Bubble("Purple");
        var particles = Make("Kill Particles");
        // killParticles is the ParticleSystem component, not its object. The object is deactivated
        // only after PlaySoundOnDeath has been added to it.
        var killParticles = particles.AddComponent<ParticleSystem>();
        particles.AddComponent<PlaySoundOnDeath>().emitSound = Source(particles, Clip("particles die"));
        Prefab(particles);
        GameObject Enemy(string colour)
        {
            // Every enemy is tagged "Enemy" whatever its colour; the colour appears only in the
            // object's name.
            var enemy = Make(colour + " Enemy", tag: "Enemy");
            enemy.layer = LayerMask.NameToLayer("Enemy");
            enemy.AddComponent<Collider>();
            var melee = enemy.AddComponent<EnemyMelee>();
            melee.enemyHitSound = Clip("enemy hit");
            melee.bubblePrefabWhite = white;
            melee.bubblePrefabOrange = orange;
            melee.bubblePrefabPurple = purple;
            melee.killParticles = killParticles;
            return Prefab(enemy);
        }

        var game = Make("GameController").AddComponent<GameController>();
        game.level = 0;
        game.lights = new[] { Make("Light 1"), Make("Light 2"), Make("Light 3") };
        // Hole(x) places a hole at (x, 0.5, 4), so the three holes sit in a row at x = -3, 0 and
        // 3.
        game.holes = new[] { Hole(-3), Hole(0), Hole(3) };
        // The four spawn points share one name and sit at the corners (±8, ±8).
        game.spawnPoints = new[] { Make("Spawn Point", -8, -8), Make("Spawn Point", -8, 8), Make("Spawn Point", 8, -8), Make("Spawn Point", 8, 8) };
        game.enemyWhitePrefab = Enemy("White");
        game.enemyOrangePrefab = Enemy("Orange");
        game.enemyPurplePrefab = Enemy("Purple");
        game.player = player.transform;
        game.smoothCamera = smoothCamera;
        game.audioSource = Source(game.gameObject);
        game.nextLevelSound = Clip("next level");

        var canvas = Make("Canvas");
        var canvasController = canvas.AddComponent<CanvasController>();
        canvas.AddComponent<HideCanvas>();
        canvasController.blackPanel = Make("Black Panel").AddComponent<Image>();
        // The panel's colour is set after it is created, so it is black rather than the Image
        // default.
        canvasController.blackPanel.color = Color.black;
        canvasController.awakeText = Text("You are awake");
        canvasController.pressAnyKey = Text("Press any key");
    }

    /// <summary>
    /// The hole's trigger collider, its four colour effects and its feedback ring all sit at the
    /// same point (x, 0.5, 4). Only the ring gets a Renderer, the one object here that the
    /// materials could be applied to.
    /// </summary>
    static HoleController Hole(float x)
    {
        var go = Make("Hole", x, 4, "Hole");
        go.AddComponent<Collider>().isTrigger = true;
        var hole = go.AddComponent<HoleController>();
        hole.whiteEffect = Make("White Effect", x, 4);
        hole.orangeEffect = Make("Orange Effect", x, 4);
        hole.purpleEffect = Make("Purple Effect", x, 4);
        hole.redEffect = Make("Red Effect", x, 4);
        hole.feedbackRing = Make("Feedback Ring", x, 4);
        hole.feedbackRing.AddComponent<Renderer>();
        hole.redMaterial = new Material { name = "Red" };
        hole.whiteMaterial = new Material { name = "White" };
        hole.orangeMaterial = new Material { name = "Orange" };
        hole.purpleMaterial = new Material { name = "Purple" };
        hole.captureSound = Clip("capture");
        // The source is left without a clip; the capture sound is held in captureSound instead.
        hole.audioSource = Source(go);
        return hole;
    }
}
