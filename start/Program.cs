// Unity's part (the start): registers the scenes and opens IntroScreen, reads the keyboard from standard input a line
// at a time (0.2 s, 10 frames, a line), runs the frames, and prints after each line what a player would see.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Object = UnityEngine.Object;

public static class Program
{
    static int walkingFrames;

    public static void Main()
    {
        Start();
        // Runs until standard input ends; every line, even an empty one, advances 10 frames and
        // prints one status line.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Keys(line);
            Console.WriteLine(Screen());
        }
    }

    // A keyboard and no gamepad; IntroScreen opens first.
    public static void Start()
    {
        Keyboard.current = new Keyboard();
        Gamepad.current = null;
        Scenes.Register();
        Engine.Open("IntroScreen");
    }

    // The line's keys go down in its first frame and are held through it: w a s d move, i j k l aim and shoot.
    public static void Keys(string line)
    {
        Vector2 move = Axis(line, "wasd"), aim = Axis(line, "ijkl");
        var anyKey = Keyboard.current.anyKey;
        // Any non-empty line counts as one key press, set for the line's first frame only and
        // cleared after it, so a line never presses twice.
        anyKey.wasPressedThisFrame = line.Length > 0;
        if (move.magnitude > 0) ToPlayer("OnMove", new InputAction.CallbackContext(move, true));
        if (aim.magnitude > 0) ToPlayer("OnShoot", new InputAction.CallbackContext(aim, true));
        for (int frame = 0; frame < 10; frame++)
        {
            Engine.Frame();
            anyKey.wasPressedThisFrame = false;
            Footsteps();
        }
        // Movement is cancelled after the line's frames, so a move lasts one line; aim gets no
        // cancel.
        if (move.magnitude > 0) ToPlayer("OnMove", new InputAction.CallbackContext(new Vector2(0, 0), false));
    }

    // Up, left, down, right keys as a 2D vector composite gives them, normalized.
    static Vector2 Axis(string line, string keys)
    {
        // Opposite keys cancel: "ad" gives x = 0.
        float x = (line.Contains(keys[3]) ? 1 : 0) - (line.Contains(keys[1]) ? 1 : 0);
        float y = (line.Contains(keys[0]) ? 1 : 0) - (line.Contains(keys[2]) ? 1 : 0);
        // 0.7071 is about 1/√2, so "wd" gives (0.7071, 0.7071) with length 1, the same speed as
        // one key.
        float scale = x != 0 && y != 0 ? 0.7071f : 1f;
        return new Vector2(x * scale, y * scale);
    }

    // What PlayerInput sends the player.
    static void ToPlayer(string message, InputAction.CallbackContext context)
    {
        foreach (var player in GameObject.FindGameObjectsWithTag("Player")) player.SendMessage(message, context);
    }

    // The walk animation's Footstep event: every 0.4 s while the Animator's Speed is above 0.
    static void Footsteps()
    {
        var animator = Object.FindObjectsOfType<PlayerController>().Select(p => p.animator).FirstOrDefault();
        if (animator == null || animator.GetFloat("Speed") <= 0) walkingFrames = 0;
        else if (++walkingFrames % 20 == 0) animator.gameObject.SendMessage("Footstep");
    }

    // The renderer's stand-in: one status line.
    public static string Screen()
    {
        var s = new StringBuilder($"[{SceneManager.GetActiveScene().name} {Time.time:0.00}s]");
        foreach (var t in Object.FindObjectsOfType<TextMeshProUGUI>()) s.Append($" \"{t.text}\" scale {t.transform.localScale.x:0.0};");
        foreach (var i in Object.FindObjectsOfType<Image>().Where(i => i.enabled)) s.Append($" {i.name} {i.color};");
        foreach (var game in Object.FindObjectsOfType<GameController>())
        {
            s.Append($" level {game.level}, lights {game.lights.Count(l => l.activeSelf)};");
            s.Append($" health {game.player.GetComponent<Health>().health}; player {game.player.position};");
            foreach (var e in Object.FindObjectsOfType<EnemyMelee>()) s.Append($" {e.generatesBallTag} enemy {e.transform.position};");
            foreach (var b in Object.FindObjectsOfType<BubbleController>()) s.Append($" {b.tag} bubble {b.transform.position};");
            foreach (var h in game.holes)
            {
                var effects = new[] { h.whiteEffect, h.orangeEffect, h.purpleEffect, h.redEffect }.Where(e => e.activeSelf);
                s.Append($" hole {h.transform.position} wants {h.feedbackRing.GetComponent<Renderer>().material?.name}");
                // The bool test treats a destroyed bubble as none.
                s.Append($" holds {(h.fillingBubble ? h.fillingBubble.tag : "nothing")}{string.Concat(effects.Select(e => ", " + e.name))};");
            }
        }
        return s.ToString();
    }
}
