// One short test a job of ../shared/JOBS.md, through the scenes the start builds and keys as it gives them,
// then the rules the jobs rest on.
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class JobTests
{
    /// <summary>
    /// Collects everything written to the console, so sound lines such as "sound: pop" and warnings
    /// can be searched for after the steps have run.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// Console output is redirected before Program.Start, so anything printed while the start opens
    /// IntroScreen is captured too; every test then begins on IntroScreen with a keyboard and no
    /// gamepad.
    /// </summary>
    public JobTests()
    {
        Console.SetOut(output);
        Program.Start();
    }

    /// <summary>
    /// Each line is 10 frames of 0.02 s, so each string passed here is 0.2 s of game time with its
    /// keys held.
    /// </summary>
    static void Keys(params string[] lines)
    {
        foreach (var line in lines) Program.Keys(line);
    }

    /// <summary>
    /// Runs idle 0.2 s lines until the time is covered. For example, Wait(0.6f) runs for t = 0, 0.2
    /// and 0.4, which is three lines. The 0.01 margin stops float drift in t (about 0.6000001 after
    /// three steps) from adding a fourth line.
    /// </summary>
    static void Wait(float seconds)
    {
        for (float t = 0; t < seconds - 0.01f; t += 0.2f) Program.Keys("");
    }

    /// <summary>
    /// Throws if no active object of the type exists, so a missing object fails the test here.
    /// </summary>
    static T One<T>() where T : Object => Object.FindObjectsOfType<T>().First();
    static int Count<T>() where T : Object => Object.FindObjectsOfType<T>().Length;
    static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// One frame is run after opening TestScene before the GameController is looked up and
    /// returned.
    /// </summary>
    static GameController Play()
    {
        Engine.Open("TestScene");
        Engine.Frame();
        return One<GameController>();
    }

    /// <summary>
    /// The bubble prefabs are read off the white enemy prefab; any colour other than White or
    /// Orange gives the purple one. The copy is given the game's audio source before it is
    /// returned.
    /// </summary>
    static GameObject Bubble(GameController game, string colour, Vector3 position)
    {
        var enemy = game.enemyWhitePrefab.GetComponent<EnemyMelee>();
        var prefab = colour == "White" ? enemy.bubblePrefabWhite : colour == "Orange" ? enemy.bubblePrefabOrange : enemy.bubblePrefabPurple;
        var bubble = Object.Instantiate(prefab, position, Quaternion.identity);
        bubble.GetComponent<BubbleController>().audioSource = game.audioSource;
        return bubble;
    }

    /// <summary>
    /// The feedback ring's material name is the colour the hole asks for, such as "White".
    /// </summary>
    static string Wanted(HoleController hole) => hole.feedbackRing.GetComponent<Renderer>().material.name;

    /// <summary>
    /// Opening the screen and pressing at once stays put; two idle lines later, a key pressed about
    /// 0.6 s after opening moves on. The gamepad cases hold one control down instead of using the
    /// keyboard.
    /// </summary>
    [Theory]
    [InlineData("IntroScreen", "TestScene")]
    [InlineData("DeathScreen", "TestScene")]
    [InlineData("WinScreen", "IntroScreen")]
    [InlineData("IntroScreen", "TestScene", true)]
    [InlineData("DeathScreen", "TestScene", true)]
    [InlineData("WinScreen", "IntroScreen", true)]
    public void AKeyHalfASecondAfterTheScreenOpensLoadsTheNextSceneAndAnEarlierOneIsIgnored(string screen, string next, bool gamepadOnly = false)
    {
        Engine.Open(screen);
        if (gamepadOnly)
        {
            Keyboard.current = null;
            Gamepad.current = new Gamepad { allControls = new[] { new InputControl { isPressed = true } } };
            // Runs at most 40 frames (0.8 s) while the screen is still open, then one frame more,
            // and also requires that no error was printed along the way.
            for (int frame = 0; frame < 40 && Scene == screen; frame++) Engine.Frame();
            Engine.Frame();
            Assert.Equal(next, Scene);
            Assert.DoesNotContain("Error", output.ToString());
            return;
        }
        Keys("x");
        Assert.Equal(screen, Scene);
        // The third line's key goes down at its first frame, 30 frames (0.6 s) after the screen
        // opened.
        Keys("", "", "x");
        Assert.Equal(next, Scene);
    }

    [Fact]
    public void IntroTextPulsesInSize()
    {
        // IntroScreen, opened by the constructor, shows a single text; its x scale must grow
        // between the end of the first line and the end of the second.
        var text = One<TextMeshProUGUI>().transform;
        Keys("");
        float before = text.localScale.x;
        Keys("");
        Assert.True(text.localScale.x > before);
    }

    [Fact]
    public void FirstKeyHidesTheAwakeOverlay()
    {
        Play();
        var panel = One<CanvasController>().blackPanel;
        // Before any key, the black panel is opaque and two texts show; a key removes both texts
        // at once, and the panel is fully clear within one second.
        Keys("");
        Assert.Equal(1, panel.color.a);
        Assert.Equal(2, Count<TextMeshProUGUI>());
        Keys("x");
        Assert.Equal(0, Count<TextMeshProUGUI>());
        Wait(1);
        Assert.Equal(0, panel.color.a);
    }

    [Fact]
    public void FillingEveryHoleKillsTheEnemiesHealsAndStartsTheNextLevelUntilTheWin()
    {
        var game = Play();
        Assert.Equal(new[] { "White", "White", "White" }, game.holes.Select(Wanted));
        // These spawn settings give four enemies within 2 s (see
        // SpawningStopsAtLevelTimesFourEnemies), so there are enemies and bubbles to clear when
        // the level ends.
        game.spawnRate = 0.52f;
        game.spawnRandom = 0;
        Wait(2);
        // Health is lowered to 10 so that the later value of 30 shows the heal on level change.
        game.player.GetComponent<Health>().health = 10;
        foreach (var hole in game.holes) Bubble(game, "White", hole.transform.position);
        Engine.Frame();
        Object.FindObjectsOfType<EnemyMelee>()[1].Hit(); // the player shoots an enemy the cleanup has found
        Wait(0.6f);
        Object.FindObjectsOfType<BubbleController>().Last().Hit(); // and a bubble it has found
        Wait(1.6f);
        // After the level change: two lights on, new wanted colours, every enemy and bubble gone,
        // health back to 30, and the next-level sound played.
        Assert.Equal(2, game.level);
        Assert.Equal(2, game.lights.Count(l => l.activeSelf));
        Assert.Equal(new[] { "Orange", "White", "Orange" }, game.holes.Select(Wanted));
        Assert.Equal(0, Count<EnemyMelee>());
        Assert.Equal(0, Count<BubbleController>());
        Assert.Equal(30, game.player.GetComponent<Health>().health);
        Assert.Contains("sound: next level", output.ToString());
        // Levels 2 and 3 are each completed by placing the wanted colour on every hole and waiting
        // 0.6 s; after level 3 the game shows WinScreen.
        for (int level = 2; level <= 3; level++)
        {
            foreach (var hole in game.holes) Bubble(game, Wanted(hole), hole.transform.position);
            Wait(0.6f);
        }
        Assert.Equal("WinScreen", Scene);
    }

    [Fact]
    public void FirstEnemyComesAfterOneAndAHalfSecondsWiredAndSlower()
    {
        var game = Play();
        // No enemy exists at 1.4 s, and one exists by 1.6 s. It is white, aimed at the game's
        // player, and its moveSpeed is 0.9 times the prefab's, compared to 4 decimal places.
        Wait(1.4f);
        Assert.Equal(0, Count<EnemyMelee>());
        Wait(0.2f);
        var enemy = One<EnemyMelee>();
        Assert.Equal("White", enemy.generatesBallTag);
        Assert.Equal(game.player, enemy.player);
        Assert.Equal(0.9f * game.enemyWhitePrefab.GetComponent<EnemyMelee>().moveSpeed, enemy.moveSpeed, 4);
    }

    [Fact]
    public void SpawningStopsAtLevelTimesFourEnemies()
    {
        var game = Play();
        // With a spawn every 0.52 s and no randomness, 2 s would allow more than four spawns, so
        // the count of 4 shows the cap for level 1.
        game.spawnRate = 0.52f;
        game.spawnRandom = 0;
        Wait(2);
        Assert.Equal(4, Count<EnemyMelee>());
    }

    [Fact]
    public void MovingWalksAndTurnsThePlayerWithFootsteps()
    {
        var game = Play();
        // Two lines of d are 0.4 s walking right. The player must end near x = 2, turned to face
        // about 90 degrees, with the Animator's Speed at 1. Program.Keys sends a Footstep only
        // every 20 walking frames, so two lines is the least that can make the footstep sound.
        Keys("d", "d");
        Assert.Equal(2, game.player.position.x, 1);
        Assert.InRange(game.player.eulerAngles.y, 80, 100);
        Assert.Equal(1, game.player.GetComponent<Animator>().GetFloat("Speed"));
        Assert.Contains("sound: footstep", output.ToString());
    }

    [Fact]
    public void AShotEnemyDiesAndLeavesItsBubble()
    {
        Play();
        Wait(1.6f);
        var enemy = One<EnemyMelee>();
        var at = enemy.transform.position;
        // i or k aims along z and l or j along x, chosen by the quadrant the enemy is in; Axis
        // scales the diagonal to length 1.
        Keys((at.z > 0 ? "i" : "k") + (at.x > 0 ? "l" : "j"));
        Wait(0.6f);
        // The implicit bool of a destroyed object is false, so this checks that the enemy was
        // destroyed.
        Assert.False(enemy);
        Assert.Equal("White", One<BubbleController>().tag);
        Assert.Contains("sound: enemy hit", output.ToString());
    }

    [Fact]
    public void ASecondShotWithinTheCooldownMakesNoBulletAndMissedBulletsGo()
    {
        var game = Play();
        var aim = new InputAction.CallbackContext(new Vector2(1, 0), true);
        // Two shots sent in the same frame give one bullet, and after 0.4 s a further shot makes a
        // second bullet.
        game.player.gameObject.SendMessage("OnShoot", aim);
        game.player.gameObject.SendMessage("OnShoot", aim);
        Assert.Equal(1, Count<Bullet>());
        Wait(0.4f);
        game.player.gameObject.SendMessage("OnShoot", aim);
        Assert.Equal(2, Count<Bullet>());
        // The last bullet was fired about 2.2 s before this check and a bullet's lifetime is 2 s,
        // so by now any bullet that hit nothing has been removed.
        Wait(2.2f);
        Assert.Equal(0, Count<Bullet>());
    }

    [Fact]
    public void ATouchingEnemyHurtsAtMostOncePerCooldown()
    {
        var game = Play();
        Wait(1.6f);
        var enemy = One<EnemyMelee>();
        var health = game.player.GetComponent<Health>();
        // The enemy is put back 0.9 units to the player's right every frame for 75 frames (1.5 s).
        // One hit lands by frame 40 (30 down to 20) and a second one by the end (10), so the
        // player is hit twice and knocked toward negative x.
        for (int frame = 0; frame < 75; frame++)
        {
            enemy.transform.position = game.player.position + new Vector3(0.9f, 0, 0);
            Engine.Frame();
            if (frame == 40) Assert.Equal(20, health.health);
        }
        Assert.Equal(10, health.health);
        Assert.True(game.player.position.x < 0);
        Assert.Contains("sound: player hit", output.ToString());
    }

    [Fact]
    public void HealthBarShowsAPointPer10AndThePlayerDiesAt0()
    {
        var game = Play();
        var player = game.player.GetComponent<PlayerController>();
        var points = player.health.healthPoints;
        // Each hit removes 10 health: one hit leaves two health points shown with the first
        // yellow, and a second hit turns it red.
        player.Hit();
        Engine.Frame();
        Assert.Equal(2, points.Count(p => p.enabled));
        Assert.Equal(Color.yellow, points[0].color);
        player.Hit();
        Engine.Frame();
        Assert.Equal(Color.red, points[0].color);
        // From 10, two heals reach 30 and the second one returns true; a third heal at full health
        // returns false.
        player.Heal();
        Assert.True(player.Heal());
        Assert.False(player.Heal());
        Assert.Equal(30, player.health.health);
        // A heal from 25 stops at 30, and then three hits of 10 bring health to 0, which opens
        // DeathScreen.
        player.health.health = 25;
        player.Heal();
        Engine.Frame();
        Assert.Equal(30, player.health.health);
        player.Hit();
        player.Hit();
        player.Hit();
        Engine.Frame();
        Assert.Equal("DeathScreen", Scene);
    }

    [Fact]
    public void BubblesFloatSlowlyAndAShotPopsOneAndFreesItsHole()
    {
        var game = Play();
        var bubble = Bubble(game, "White", new Vector3(0, 0.5f, -4));
        Engine.Frame();
        // A bubble pushed at 5 units/s must be down to 0.6 or slower after 0.2 s, and its height
        // must have moved off 0.5.
        bubble.GetComponent<Rigidbody>().linearVelocity = new Vector3(5, 0, 0);
        Keys("");
        Assert.True(bubble.GetComponent<Rigidbody>().linearVelocity.magnitude <= 0.6f);
        Assert.NotEqual(0.5f, bubble.transform.position.y);
        var hole = game.holes[1];
        var held = Bubble(game, "White", hole.transform.position);
        Keys("");
        Assert.Equal(held, hole.fillingBubble);
        // i fires toward positive z at the hole's bubble; popping it must clear the hole's white
        // effect and play the pop sound.
        Keys("i", "");
        Assert.False(held);
        Assert.False(hole.whiteEffect.activeSelf);
        Assert.Contains("sound: pop", output.ToString());
    }

    [Fact]
    public void HolePullsANearBubbleAndCapturesIt()
    {
        var game = Play();
        var hole = game.holes[0];
        // A white bubble placed 1.8 units in front of the hole in z is pulled in within 2 s, lined
        // up on the hole's x and captured, which shows the white effect and plays the capture
        // sound.
        var bubble = Bubble(game, "White", hole.transform.position + new Vector3(0, 0, -1.8f));
        Wait(2);
        Assert.Equal(bubble, hole.fillingBubble);
        Assert.Equal(hole.transform.position.x, bubble.transform.position.x);
        Assert.True(hole.whiteEffect.activeSelf);
        Assert.Contains("sound: capture", output.ToString());
    }

    [Fact]
    public void WrongColourShowsRedAndCompletesNothing()
    {
        var game = Play();
        // Only the middle hole gets an orange bubble while every hole wants white, so the red
        // effect shows and the level stays at 1.
        foreach (var hole in game.holes) Bubble(game, hole == game.holes[1] ? "Orange" : "White", hole.transform.position);
        Wait(0.4f);
        Assert.True(game.holes[1].redEffect.activeSelf);
        Assert.Equal(1, game.level);
    }

    [Fact]
    public void ABubblePushedFastIsSlowedThenCapturedAndOneThatLeavesFreesTheHole()
    {
        var game = Play();
        var hole = game.holes[1];
        game.player.position = hole.transform.position + new Vector3(0, 0, -2.1f);
        var bubble = Bubble(game, "White", hole.transform.position + new Vector3(0, 0, -1.1f));
        // Walking the player forward shoves the bubble into the hole faster than it can be
        // captured, which prints the warning; it is captured one line later. A fresh scene then
        // checks that a captured bubble moved 2 units away frees the hole.
        Keys("w");
        Assert.Contains("Too quick to capture", output.ToString());
        Keys("");
        Assert.Equal(bubble, hole.fillingBubble);
        game = Play();
        hole = game.holes[1];
        bubble = Bubble(game, "White", hole.transform.position);
        Keys("");
        bubble.transform.position += new Vector3(0, 0, 2);
        Keys("");
        Assert.False(hole.IsFilled());
        Assert.False(hole.whiteEffect.activeSelf);
    }

    [Fact]
    public void CameraShakesWhenAskedAndFollowsThePlayer()
    {
        var game = Play();
        var camera = One<SmoothCamera>();
        // A default shake must move the camera off x = 0 within one line. During a stronger shake,
        // every frame for 5 s must stay within 1.5 units of the follow target, which is the
        // player's position times followReduction plus followOffset.
        camera.Shake();
        Keys("");
        Assert.NotEqual(0, camera.transform.position.x);
        camera.Shake(5, 1);
        for (int frame = 0; frame < 250; frame++)
        {
            Engine.Frame();
            var target = game.player.position * camera.followReduction + camera.followOffset;
            Assert.True((camera.transform.position - target).magnitude < 1.5f);
        }
        game = Play();
        camera = One<SmoothCamera>();
        // With the player moved to x = 10, the camera must follow past x = 1 within one second.
        game.player.position = new Vector3(10, 0.5f, 0);
        Wait(1);
        Assert.True(camera.transform.position.x > 1);
    }

    [Fact]
    public void KillParticlesSoundWhenTheyDieOff()
    {
        var game = Play();
        // A copy of the enemy prefab's kill particles makes no sound in its first 0.2 s and plays
        // the die-off sound within the next second.
        Object.Instantiate(game.enemyWhitePrefab.GetComponent<EnemyMelee>().killParticles, Vector3.zero, Quaternion.identity);
        Keys("");
        Assert.DoesNotContain("sound: particles die", output.ToString());
        Wait(1);
        Assert.Contains("sound: particles die", output.ToString());
    }
}
