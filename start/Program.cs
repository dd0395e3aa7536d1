// The start: does the engine's part for the game. It registers the scenes and prefabs, opens
// scene "Main" and reads typed commands, one a line, until the input ends (see README.md).
using System;
using System.Globalization;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The invariant culture gives a '.' decimal point both to float.Parse and to the
            // printed vectors, whatever the machine's locale. Both the default culture and the
            // current thread's culture are set.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // Options are read in pairs. A lone trailing argument fails the i + 1 < Length test
            // and is silently ignored: "--seed 5 --prefs" only seeds.
            for (int i = 0; i + 1 < args.Length; i += 2) {
                // A seed that is not a whole number makes int.Parse throw, and nothing catches it.
                if (args[i] == "--seed") UnityEngine.Random.InitState(int.Parse(args[i + 1]));
                else if (args[i] == "--prefs") PlayerPrefs.file = args[i + 1];
                else { Console.Error.WriteLine("usage: Game [--seed N] [--prefs FILE]"); return 2; }
            }
            // The first scene is built and run for one frame before any command is read, so the
            // first line already acts on live objects.
            Open("Main");
            string line;
            while ((line = Console.ReadLine()) != null) Run(line);
            return 0;
        }

        /// <summary>Opens a scene afresh, with no object, tween or cached lookup of an earlier one
        /// left, and runs its first frame.</summary>
        public static void Open(string scene)
        {
            // Register refills the builder tables on every open. Reset and KillAll come before the
            // load, so no old object or tween survives into the new scene. Step then runs the new
            // scene's Start calls.
            Scenes.Register();
            Engine.Reset();
            DOTween.KillAll();
            Cache.Clear();
            Engine.Load(scene);
            Engine.Step();
        }

        /// <summary>Runs one typed command; an input lasts one frame.</summary>
        public static void Run(string line)
        {
            // Repeated spaces are dropped, so a blank or all-space line gives no words and is
            // skipped without a frame.
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return;
            // A missing or malformed number throws out of Run and ends the program.
            float Num(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
            switch (w[0]) {
                case "down": case "drag": case "up":
                    // Coordinates are screen pixels: "down 640 300" presses at the middle of
                    // btnStart.
                    Input.mousePosition = new Vector3(Num(1), Num(2), 0);
                    // "drag" sets neither down nor up. It only marks the current event as a drag
                    // for this frame.
                    Input.down = w[0] == "down";
                    Input.up = w[0] == "up";
                    if (w[0] == "drag") Event.current.type = EventType.MouseDrag;
                    break;
                case "touch":
                    // The phase name is matched without regard to case: "touch began 100 200"
                    // starts a touch.
                    Input.touch = new Touch { phase = Enum.Parse<TouchPhase>(w[1], true), position = new Vector2(Num(2), Num(3)) };
                    break;
                case "click":
                    // The first active object of that name that has a Button is used. Inactive
                    // buttons are invisible to this command.
                    var button = Engine.All().Where(g => g.name == w[1] && g.activeInHierarchy).Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null);
                    // An unknown or hidden button prints a message and steps no frame.
                    if (button == null) { Console.WriteLine("no active button " + w[1]); return; }
                    button.onClick.Invoke();
                    break;
                case "wait":
                    // "wait 1" runs round(1 / 0.02) = 50 frames. It returns early because any
                    // earlier input was already cleared after its own frame.
                    Engine.Run(Num(1));
                    return;
                case "show":
                    Show();
                    return;
                default:
                    Console.WriteLine("unknown command: " + line);
                    return;
            }
            // Stepping before Clear makes a mouse or touch input last exactly one frame.
            Engine.Step();
            Input.Clear();
        }

        /// <summary>
        /// Gives " what" when the flag holds, else an empty string, so optional words join without
        /// double spaces.
        /// </summary>
        static string On(bool flag, string what) => flag ? " " + what : "";

        /// <summary>Prints what the screen shows.</summary>
        static void Show()
        {
            // Only objects active in the hierarchy are printed. Their order is the scene's draw
            // order.
            var all = Engine.All().Where(g => g.activeInHierarchy).ToList();
            Console.WriteLine("scene " + Engine.scene);
            foreach (var t in all.Select(g => g.GetComponent<Text>()).Where(t => t != null && t.enabled))
                Console.WriteLine("text " + t.name + ": " + t.text);
            // An image whose alpha is 0 counts as hidden. With none visible, the line reads just
            // "images:".
            Console.WriteLine("images:" + string.Concat(all.Select(g => g.GetComponent<Image>()).Where(i => i != null && i.color.a > 0).Select(i => " " + i.name)));
            foreach (var a in all.Select(g => g.GetComponent<Animator>()).Where(a => a != null)) {
                // True bools are listed by name, set triggers with a trailing "!", and then the
                // played state. An animator with nothing set prints no line.
                string set = string.Concat(a.bools.Where(b => b.Value).Select(b => " " + b.Key)) + string.Concat(a.triggers.Select(t => " " + t + "!"))
                           + (a.state != null ? " state " + a.state : "");
                if (set != "") Console.WriteLine("animator " + a.name + ":" + set);
            }
            foreach (var a in all.Select(g => g.GetComponent<Archer>()).Where(a => a != null)) {
                // These Find calls rely on the archer prefab's child layout. A missing child would
                // throw here.
                var live = a.transform.Find("livebar/live");
                var helmet = a.transform.Find("shlem2");
                // Life is the bar's y scale over 1.12, rounded to even, so scale 2.24 gives 2.
                // Hands maps the angle into -180..180: 270 becomes (450 % 360) - 180 = -90.
                Console.WriteLine("archer " + a.name + " " + (Vector2)a.transform.position
                    + " life " + Math.Round(live.localScale.y / 1.12f) + " hands " + (int)Math.Round((a.transform.Find("hands").eulerAngles.z + 180) % 360 - 180)
                    + On(helmet.gameObject.activeSelf && helmet.GetComponent<Rigidbody2D>().isKinematic, "helmet")
                    + On(a.transform.Find("apple") is Transform apple && apple.gameObject.activeSelf, "apple"));
            }
            // Arrows with a kinematic body, like a freshly built prefab, are left out; only arrows
            // with a dynamic body print.
            foreach (var a in all.Select(g => g.GetComponent<arrow>()).Where(a => a != null && !a.rb.isKinematic))
                Console.WriteLine("arrow " + a.name + " of " + a.owner + " " + (Vector2)a.transform.position + " velocity " + a.rb.velocity);
            var crate = all.Select(g => g.GetComponent<parachute>()).FirstOrDefault(p => p != null);
            if (crate != null) {
                // The crate's pictures with alpha above 0 are joined by name. With none, no
                // picture word is added.
                string picture = string.Join(" ", crate.objs.Where(o => o != null && o.color.a > 0).Select(o => o.name));
                Console.WriteLine("crate " + (Vector2)crate.box.transform.position + On(picture != "", picture)
                    + On(crate.sr.color.a > 0, "parachute") + On(!crate.rb.isKinematic, "falling"));
            }
            // Only the first bird is printed; "hit" follows the bird's isKilled flag.
            var bird = all.Select(g => g.GetComponent<Bird>()).FirstOrDefault(b => b != null);
            if (bird != null) Console.WriteLine("bird " + (Vector2)bird.transform.position + On(!bird.rb.isKinematic, "falling") + On(bird.isKilled, "hit"));
        }
    }
}
