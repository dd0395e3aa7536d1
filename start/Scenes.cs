// The start's scene and prefab builders: what the Unity editor's scene and prefab files would
// hold, with only the objects, names, components and links that the scripts look up or need.
// UI positions are screen pixels; the rest are world units (the camera sees x -8.89..8.89,
// y -5..5).
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// Each builder makes fresh objects on every call, so reopening a scene never shares objects
    /// with an earlier build.
    /// </summary>
    static class Scenes
    {
        /// <summary>
        /// Assigning by key overwrites, so Open can call this each time. "Prefabs/p" is a bare
        /// named sprite object.
        /// </summary>
        public static void Register()
        {
            Engine.scenes["Main"] = MainScene;
            Engine.scenes["Arena"] = ArenaScene;
            Engine.prefabs["Prefabs/archer"] = ArcherPrefab;
            Engine.prefabs["Prefabs/arrow"] = ArrowPrefab;
            Engine.prefabs["Prefabs/p"] = () => Make("p").AddComponent<SpriteRenderer>().gameObject;
        }

        /// <summary>
        /// The position is local, so a child's x, y are offsets: box at (0, -0.9) under parashut at
        /// (0, 6.5) sits at world y 5.6.
        /// </summary>
        static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        /// <summary>
        /// Unlike Make, this sets the world position. UI coordinates therefore stay absolute screen
        /// pixels even under a parent: txtA is at (120, 680) whatever Info's position.
        /// </summary>
        static GameObject Ui(string name, GameObject parent, float x, float y, float w, float h)
        {
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent.transform);
            go.transform.position = new Vector3(x, y, 0);
            ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
            return go;
        }

        /// <summary>
        /// Labels are 200 by 40 pixels and start with the given text, empty by default.
        /// </summary>
        static Text Label(string name, GameObject parent, float x, float y, string text = "")
        {
            var t = Ui(name, parent, x, y, 200, 40).AddComponent<Text>();
            t.text = text;
            return t;
        }

        /// <summary>
        /// Each button also gets an Image, so Show lists it among the visible images while its
        /// alpha is above 0.
        /// </summary>
        static Button Btn(string name, GameObject parent, float x, float y, UnityAction onClick)
        {
            var go = Ui(name, parent, x, y, 160, 60);
            go.AddComponent<Image>();
            var b = go.AddComponent<Button>();
            b.onClick.AddListener(onClick);
            return b;
        }

        /// <summary>
        /// An orthographic size of 5 spans y -5..5. At 1280 by 720 that gives x ±5 × 1280 / 720 ≈
        /// ±8.89. The MainCamera tag lets Camera.main find it.
        /// </summary>
        static GameObject MainCamera()
        {
            var camera = Make("Main Camera");
            camera.transform.position = new Vector3(0, 0, -10);
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>().orthographicSize = 5;
            return camera;
        }

        /// <summary>
        /// The Rigidbody2D is added first, and the collider is returned so callers can size it in
        /// one expression.
        /// </summary>
        static T Body<T>(GameObject go, bool kinematic) where T : Collider2D, new()
        {
            go.AddComponent<Rigidbody2D>().isKinematic = kinematic;
            return go.AddComponent<T>();
        }

        static void MainScene()
        {
            // The Main component rides on the camera, and the buttons below are wired straight to
            // its methods.
            var main = MainCamera().AddComponent<Main>();
            var canvas = Ui("Canvas", null, 640, 360, 1280, 720);
            canvas.AddComponent<Canvas>();
            var bg = Ui("background", canvas, 640, 360, 1280, 720);
            bg.AddComponent<Image>();
            bg.tag = "DRAGGED";
            Btn("btnStart", canvas, 640, 300, main.onStartClick);
            // btnSound and btnSound1 share one spot and one handler. A click on either runs
            // onSoundClick.
            Btn("btnSound", canvas, 1200, 660, main.onSoundClick);
            Btn("btnSound1", canvas, 1200, 660, main.onSoundClick);
            var dialog = Ui("dialog", canvas, 640, 360, 700, 300);
            dialog.AddComponent<Dialog>();
            dialog.AddComponent<Animator>();
            // Each pass declares its own pick variable, so each lambda captures its own button.
            // The lambda reads pick only when clicked, after the assignment: bg0 sits at x 440,
            // bg1 at x 840.
            for (int i = 0; i < 2; i++) {
                GameObject pick = null;
                pick = Btn("bg" + i, dialog, 440 + 400 * i, 360, () => main.onBgSelectClick(pick)).gameObject;
            }
            Make("EventSystem").AddComponent<EventSystem>();
        }

        static void ArenaScene()
        {
            // The camera holds Arena and one AudioSource. Three more sources sit on their own
            // objects, named "Audio Source1" to "Audio Source3".
            var camera = MainCamera();
            var arena = camera.AddComponent<Arena>();
            camera.AddComponent<AudioSource>();
            for (int i = 1; i <= 3; i++) Make("Audio Source" + i).AddComponent<AudioSource>();

            var canvas = Ui("Canvas", null, 640, 360, 1280, 720);
            canvas.AddComponent<Canvas>();
            var info = Ui("Info", canvas, 120, 660, 200, 80);
            Label("txtA", info, 120, 680);
            Label("txtV", info, 120, 640);
            // The score label starts at "0".
            Label("Score", canvas, 640, 680, "0");
            // The placeholder image is nested inside bgContainer, and both cover the whole 1280 by
            // 720 canvas.
            Ui("placeholder", Ui("bgContainer", canvas, 640, 360, 1280, 720), 640, 360, 1280, 720).AddComponent<Image>();
            Btn("btnPause", canvas, 1220, 680, arena.onPauseClick);

            var canvas1 = Ui("Canvas1", null, 640, 360, 1280, 720);
            canvas1.AddComponent<Canvas>();
            var dialog = Ui("dialog", canvas1, 640, 360, 700, 400);
            dialog.AddComponent<Dialog>();
            dialog.AddComponent<Animator>();
            // The pause and gameover overlays start with alpha 0, so Show omits them until their
            // alpha is raised.
            foreach (string overlay in new[] { "pause", "gameover" })
                Ui(overlay, dialog, 640, 460, 500, 100).AddComponent<Image>().color = new Color(1, 1, 1, 0);
            Label("txtScore", dialog, 540, 380);
            Label("txtBest", dialog, 740, 380);
            Btn("btnResume", dialog, 400, 260, arena.onResumeClick);
            Btn("btnRestart", dialog, 560, 260, arena.onRestartClick);
            Btn("btnReset", dialog, 720, 260, arena.onResetClick);
            Btn("btnHome", dialog, 880, 260, arena.onHomeClick);

            // Two seconds after the "enabled" bool turns true, the animator sends onFinishShow to
            // ruka.
            var ruka = Make("ruka", null, 7, -1);
            ruka.AddComponent<Ruka>();
            ruka.AddComponent<Animator>().SetEndEvent("enabled", "onFinishShow", 2f);
            Make("Space");
            // The explosion sits at y 6, above the view's top edge of 5. It sends
            // onExplosionFinish 0.5 s after "explosion" starts.
            var exp = Make("exp", null, 0, 6);
            exp.AddComponent<Exp>();
            exp.AddComponent<Animator>().SetEndEvent("explosion", "onExplosionFinish", 0.5f);

            // The crate hangs above the screen; its parachute's force nearly holds its weight.
            var parashut = Make("parashut", null, 0, 6.5f);
            parashut.AddComponent<parachute>();
            // The parachute's body starts kinematic and is a trigger. Show prints "falling" only
            // once its body is no longer kinematic.
            Body<BoxCollider2D>(parashut, true).isTrigger = true;
            parashut.AddComponent<SpriteRenderer>();
            parashut.AddComponent<ConstantForce2D>().force = new Vector2(0, 9.7f);
            var box = Make("box", parashut, 0, -0.9f);
            box.AddComponent<Box>();
            box.AddComponent<BoxCollider2D>().size = new Vector2(0.7f, 0.7f);
            // All four pictures start with alpha 0, so the crate shows no picture until one is
            // made visible.
            foreach (string picture in new[] { "empty", "apple", "shlem", "roger" })
                Make(picture, box).AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);

            // The bird starts at x -10, just outside the left edge at -8.89, with a kinematic body
            // of radius 0.3.
            var bird = Make("bird", null, -10, 3.5f);
            bird.AddComponent<Bird>();
            Body<CircleCollider2D>(bird, true).radius = 0.3f;
            bird.AddComponent<Animator>();
            bird.AddComponent<SpriteRenderer>();
            Make("traektory");

            // Both archers come from the same "Prefabs/archer" entry. They are renamed so that
            // Show and the click command can tell them apart.
            var player = Object.Instantiate(Resources.Load<GameObject>("Prefabs/archer"));
            player.name = "archer";
            // The archers stand mirrored at x ±6.5 on the same ground height.
            player.transform.position = new Vector3(6.5f, -2.5f, 0);
            // The player faces left: its hands are turned half round.
            player.transform.Find("hands").localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
            var enemy = Object.Instantiate(Resources.Load<GameObject>("Prefabs/archer"));
            enemy.name = "enemy";
            enemy.transform.position = new Vector3(-6.5f, -2.5f, 0);
            // Only the enemy's znak is set, to -1; the player keeps the Archer component's own
            // value.
            enemy.GetComponent<Archer>().znak = -1;
            // Only the player is handed to the arena.
            arena.archer1 = player;
        }

        /// <summary>
        /// Adds a trigger collider without a Rigidbody2D, unlike Body.
        /// </summary>
        static T Trigger<T>(GameObject go) where T : Collider2D, new()
        {
            var c = go.AddComponent<T>();
            c.isTrigger = true;
            return c;
        }

        /// <summary>
        /// Show relies on the children "hands", "livebar/live", "shlem2" and "apple" built here.
        /// </summary>
        static GameObject ArcherPrefab()
        {
            var go = Make("archer");
            var archer = go.AddComponent<Archer>();
            go.AddComponent<LineRenderer>();
            // Body, head and leg are separate trigger zones, so a hit can be told apart by which
            // part it struck.
            Trigger<BoxCollider2D>(Make("body", go, 0, -0.35f)).size = new Vector2(0.5f, 0.7f);
            Trigger<CircleCollider2D>(Make("head", go, 0.09f, 0.2f)).radius = 0.2f;
            Trigger<BoxCollider2D>(Make("leg", go, 0, -1.05f)).size = new Vector2(0.4f, 0.7f);
            var hands = Make("hands", go, 0, -0.1f);
            var rhand = Make("rhand", hands);
            Trigger<BoxCollider2D>(rhand).size = new Vector2(0.15f, 0.15f);
            Make("t0", rhand);
            var bow = Make("bow", hands, 0.35f, 0);
            Make("t1", bow, 0, 0.5f);
            Make("t2", bow, 0, -0.5f);
            // The arrow child of hands is an empty marker object, not an arrow prefab. Archer
            // holds it in its arrow field.
            archer.arrow = Make("arrow", hands, 0.329f, 0);
            // The helmet, off until odelShlem, sits over the head at the pose odelShlem uses.
            var shlem = Make("shlem2", go, 0.093f, 0.241f);
            // The helmet gets a kinematic body and is switched off until it is needed.
            Body<BoxCollider2D>(shlem, true).size = new Vector2(0.6f, 0.5f);
            shlem.SetActive(false);
            var livebar = Make("livebar", go, 0, 1.1f);
            livebar.AddComponent<Livebar>();
            // The live bar sits 0.5551 below its livebar parent.
            Make("live", livebar, 0, -0.5551f);
            var plus1 = Make("plus1", go, 0, 1.4f);
            plus1.AddComponent<Plus1>();
            plus1.AddComponent<Animator>();
            var headshot = Make("headshot", go, 0, 1.7f);
            headshot.AddComponent<Headshot>();
            headshot.AddComponent<Animator>();
            var apple = Make("apple", go, 0.09f, 0.62f);
            Trigger<CircleCollider2D>(apple).radius = 0.12f;
            apple.AddComponent<ParticleSystem>();
            // The apple starts inactive, so Show prints no "apple" until it is switched on.
            apple.SetActive(false);
            return go;
        }

        static GameObject ArrowPrefab()
        {
            var go = Make("arrow");
            go.AddComponent<arrow>();
            // The arrow's body starts kinematic, so Show skips it until the body is made dynamic.
            Body<BoxCollider2D>(go, true).size = new Vector2(0.8f, 0.06f);
            go.AddComponent<SpriteRenderer>();
            return go;
        }
    }
}
