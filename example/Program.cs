/*
 * Requests the start menu and runs one Engine.Frame, which begins with SceneManager.LoadPending,
 * before the first status. Each later line runs through Engine.Safely, so a failing command is
 * logged and the loop goes on. Run turns words into held input, frame steps or direct object
 * edits, and Call invokes script methods by reflection as a button's onClick would.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The start: does the engine's part for the scripts in src/. It opens the start menu, then takes typed
// commands, one a line, and shows what the game holds after each.

public static class Program
{
    /// <summary>
    /// Set by the quitting handler and checked before each read, so the command that quits still
    /// gets its status printed.
    /// </summary>
    private static bool _quit;

    public static void Main()
    {
        Scenes.Register();
        Application.quitting += () => _quit = true;
        SceneManager.LoadScene("Start Menu");
        Engine.Frame();
        Console.WriteLine(Status());
        string line;
        while (!_quit && (line = Console.ReadLine()) != null)
        {
            // A blank line splits into no words, and w[0] in Run would throw.
            if (line.Trim().Length == 0) continue;
            Engine.Safely(() => Run(line));
            Console.WriteLine(Status());
        }
    }

    public static void Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Parsed with a '.' decimal point whatever the system culture; a missing word gives the
        // default, and a non-number throws.
        float Number(int i, float otherwise) => w.Length > i ? float.Parse(w[i], CultureInfo.InvariantCulture) : otherwise;
        // A button is held at 1; Move takes the stick's x and y.
        Vector2 Held() => new(Number(2, 1), Number(3, 0));
        switch (w[0])
        {
            case "wait":
                // The bound is a float: 'wait' runs one frame, and 'wait 2.5' runs three (i = 0,
                // 1, 2).
                for (int i = 0; i < Number(1, 1); i++) Engine.Frame();
                break;
            case "hold":
                // The value stays held until release; 'hold Move -1' holds (-1, 0).
                Engine.Hold(w[1], Held());
                break;
            case "release":
                Engine.Release(w[1]);
                break;
            case "press":
                // Held for one frame, then a frame that sees it released, so presses can follow each other.
                Engine.Hold(w[1], Held());
                Engine.Frame();
                Engine.Release(w[1]);
                Engine.Frame();
                break;
            case "call":
                // A third word becomes one float argument, and so it selects a one-parameter
                // method.
                Call(w[1], w.Length > 2 ? new object[] { Number(2, 0) } : null);
                break;
            case "slide":
                // The words between the command and the last form the name: 'slide Master -20'
                // sets Master to -20.
                Find(string.Join(' ', w[1..^1]))?.GetComponent<Slider>().value = Number(w.Length - 1, 0);
                break;
            case "mouse":
                Input.mousePosition = new Vector3(Number(1, 0), Number(2, 0), 0);
                break;
            case "show":
                // Find also sees inactive objects, so this can reveal a hidden panel and send
                // OnEnable to its scripts.
                Find(string.Join(' ', w[1..]))?.SetActive(true);
                break;
            default:
                Console.WriteLine("commands: wait N, hold ACTION [x y], release ACTION, press ACTION [x y], call METHOD [number], slide NAME VALUE, mouse X Y, show NAME");
                break;
        }
    }

    // What a button's onClick does: the public method of that name on an active behaviour.
    private static void Call(string method, object[] args)
    {
        // Scans objects in creation order and scripts in the order added; the first active,
        // enabled script whose own class declares a public method of that name and parameter count
        // wins.
        var (behaviour, m) = Engine.objects.ToList().SelectMany(o => o.GetComponents<MonoBehaviour>()).Where(b => b.isActiveAndEnabled)
            .Select(b => (b, b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)))
            .FirstOrDefault(c => c.Item2 != null && c.Item2.GetParameters().Length == (args?.Length ?? 0));
        if (m == null) Console.WriteLine($"No active behaviour has {method}.");
        else m.Invoke(behaviour, args);
    }

    private static GameObject Find(string name)
    {
        // Inactive objects count too; among duplicates the earliest made wins, so 'Quit' in Level
        // 1 finds the Game Over panel's button.
        var found = Engine.objects.FirstOrDefault(o => o.name == name);
        if (found == null) Console.WriteLine($"No object is named {name}.");
        return found;
    }

    public static string Status()
    {
        var s = new StringBuilder($"[{SceneManager.GetActiveScene().name}] time scale {Time.timeScale}, {Time.time:0.00} s\n");
        string List(System.Collections.Generic.IEnumerable<GameObject> objects) => string.Join(", ", objects.Select(o => o.name));
        // Player, camera and parallax parts appear only where such objects exist, which in these
        // scenes means only Level 1.
        var player = Engine.objects.FirstOrDefault(o => o.CompareTag("Player"));
        if (player != null)
        {
            var controller = player.GetComponent<PlayerController>();
            var carried = player.transform.Cast<Transform>().Select(t => t.gameObject).Where(o => o.CompareTag("Key"));
            // Hearts are the enabled heart images; lasers list whichever lightning object is
            // active.
            s.Append($"player{(player.activeSelf ? "" : " (hidden)")} at {player.transform.position}, velocity {player.GetComponent<Rigidbody2D>().velocity}, ")
             .Append($"facing {(controller.spriteRenderer.flipX ? "left" : "right")}; hearts {player.GetComponent<PlayerHealth>().heartImageArray.Count(h => h.enabled)}; ")
             .Append($"charge {controller.chargeSlider.value:0.00}, lasers: {List(new[] { controller.lightning, controller.lightningLeft }.Where(l => l.activeSelf))}; ")
             .Append($"carries: {List(carried)}, saved keys {player.GetComponent<PlayerKeys>().loadedKeys}\n");
        }
        var cam = Engine.objects.FirstOrDefault(o => o.GetComponent<Camera>() != null);
        if (cam != null) s.Append($"camera at {cam.transform.position}, size {cam.GetComponent<Camera>().orthographicSize:0.00}; ");
        var layer = Engine.objects.FirstOrDefault(o => o.GetComponent<Parallax>() != null);
        if (layer != null) s.Append($"parallax x {layer.transform.position.x:0.00}; ");
        if (player != null) s.Append($"enemies: {List(GameObject.FindGameObjectsWithTag("Enemy"))}\n");
        // Lazy, so it is evaluated afresh for panels and for sounds.
        var active = Engine.objects.Where(o => o.activeInHierarchy);
        s.Append($"panels: {List(active.Where(o => o.GetComponent<StandardMenuPanel>() != null))}; selected: {EventSystem.current?.currentSelectedGameObject?.name}\n")
         .Append($"sounds: {List(active.Where(o => o.GetComponents<AudioSource>().Any(a => a.isPlaying)))}; listener paused {AudioListener.pause}, cursor visible {Cursor.visible}\n")
         .Append("mixer: " + string.Join(", ", new[] { "masterVol", "musicVol", "fxVol" }.Select(p => $"{p} {(Scenes.mixer.GetFloat(p, out float v) ? v : 0):0.0} dB")));
        return s.ToString();
    }
}
