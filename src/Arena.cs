/*
 * Turns mouse and touch input into aiming and shooting for the player's Archer (arc). OnGUI
 * records a ClickState and a screen position. FixedUpdate converts the position to the world point
 * t1, calls rotateHands on a press or drag, and calls fire on release. It also shows the help
 * object after about 300 fixed steps without a shot, keeps the score and its text, and opens the
 * dialog for pause and game end. isPaused blocks aiming and shooting here and enemy aiming in
 * Archer.coRobot, and Archer changes enemyCnt and score when enemies spawn and die.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;

public class Arena : MyMonoBehaviour {
    private Canvas canvas;
    bool leftMouseDown = false;
    /// <summary>
    /// Passes input from OnGUI, which sets the state, to FixedUpdate, which acts on it. Began and
    /// Ended are handled once and reset to None; Moved repeats every step.
    /// </summary>
    ClickState click = ClickState.None;
    Vector3 pos;
    GameObject obj;

    public bool isPaused = false;
    public float dist = 0;
    public Vector2 vect;
    public Vector3 t1;
    public GameObject archer1;
    /// <summary>
    /// Raised by Archer when an enemy spawns and lowered when one dies. It is also the highest name
    /// suffix checked when enemies are stopped at game end.
    /// </summary>
    public int enemyCnt = 1;
    Archer arc;
    Vector2 apos;
    Vector2 rhpos;
    public int score = 0;
    Ruka help;
    /// <summary>
    /// Fixed steps since the last release. fire calls reset it.
    /// </summary>
    public int noFireFrames = 0;

    public void Awake() {
        base.Awake();
        debug = false;
    }

    // Use this for initialization
    void Start () {
        // Replaces the first child of Canvas/bgContainer with an image from "Images/bg" plus the
        // stored "bg" integer (0 when none is stored), placed at scale 1 and centered.
        base.Start();
        Cache.Clear();
        canvas = Cache.Get("Canvas").GetComponent<Canvas>();
        arc = archer1.GetComponent<Archer>();
        help = (Ruka)Cache.GetComponent("ruka", "Ruka");

        GameObject c = Cache.Get("Canvas/bgContainer");
        Destroy(c.transform.GetChild(0).gameObject);
        string bgImage = "Images/bg" + PlayerPrefs.GetInt("bg");
        GameObject go = createBgImageObject(bgImage);
        go.transform.SetParent(c.transform);
        go.transform.localScale = new Vector3(1f, 1f, 1f);
        go.transform.localPosition = new Vector3(0, 0, 0);
    }

    private void OnGUI() {
        // OnGUI can run several times in one frame while GetMouseButtonDown stays true for that
        // frame. The state checks keep one press or release from being recorded twice.
        if (Input.GetMouseButtonDown(0) && click != ClickState.Began) {
            DebugLog("set state Began");
            leftMouseDown = true;
            click = ClickState.Began;
            pos = Input.mousePosition;
            // The press point becomes start_touch, so pull length is measured from where the press
            // began.
            arc.start_touch = Camera.main.ScreenToWorldPoint(pos);
        } else if (Input.GetMouseButtonUp(0) && click != ClickState.Ended) {
            DebugLog("set state Ended");
            leftMouseDown = false;
            click = ClickState.Ended;
            pos = Input.mousePosition;
        }
        // Drag events count only while the left button is held.
        if (leftMouseDown && Event.current.type == EventType.MouseDrag) {
            DebugLog("set state Moved");
            click = ClickState.Moved;
            pos = Input.mousePosition;
        }

        // greater zero = a touch.
        if (Input.touchCount > 0) {
            DebugLog("Touch detected");
            // read the first touch (0).
            Touch touch = Input.GetTouch(0);
            // Touch input overrides any mouse state set earlier in the same call.
            switch (touch.phase) {
                case TouchPhase.Began:
                    DebugLog("Began Pos: " + touch.position);
                    click = ClickState.Began;
                    arc.start_touch = Camera.main.ScreenToWorldPoint(touch.position);
                    break;
                case TouchPhase.Moved:
                    DebugLog("Moved Pos: " + touch.position);
                    click = ClickState.Moved;
                    break;
                case TouchPhase.Ended:
                    DebugLog("Ended Pos: " + touch.position);
                    click = ClickState.Ended;
                    break;
            }
            pos = touch.position;
        }
    }

    void FixedUpdate () {
        // t1 is recomputed every step from the last recorded position, even with no new input.
        t1 = Camera.main.ScreenToWorldPoint(pos);
        // Post-increment: the help object appears when the counter was above 300, on the 302nd
        // step after the last shot, and the count restarts.
        if (noFireFrames++ > 300 && !isPaused && !arc.isKilled) {
            help.show(true);
            noFireFrames = 0;
        }
        switch (click) {
            case ClickState.Began:
                DebugLog("BEGAN POS:"+pos+"t1:"+t1);
                if (arc!=null && !isPaused) {
                    arc.start_touch = t1;
                    arc.rotateHands(t1,0f);
                }
                // Reset so the press is handled once.
                click = ClickState.None;
                break;
            case ClickState.Moved:
                DebugLog("MOVED " + obj + " POS: " + pos);
                if (arc != null && !isPaused) {
                    //врапщаем руку
                    arc.rotateHands(t1, 0f);
                }

                // Moved is not reset, so rotateHands repeats every step until a release or a new
                // press.
                break;
            case ClickState.Ended:
                DebugLog("ENDED POS:" + pos);
                obj = null;
                if (arc != null && !isPaused) {
                    // The shot uses t1 at release, which fire checks against the hands position.
                    arc.fire(t1);
                    noFireFrames = 0;
                }

                click = ClickState.None;
                break;
        }
    }

    public void onRestartClick() {
        DebugLog("onRestartClick");
        Initiate.Fade("Arena", Color.black, 6.0f);
    }

    public void onPauseClick() {
        DebugLog("onPauseClick");
        if (arc != null) {
            // Each click toggles the pause and shows or hides the dialog in pause mode.
            isPaused = !isPaused;
            showDialog(isPaused, true);
        }
    }

    public void onHomeClick() {
        DebugLog("onHomeClick");
        Initiate.Fade("Main", Color.black, 6.0f);
    }

    public void onResetClick() {
        DebugLog("onResetClick");
        Initiate.Fade("Arena", Color.black, 6.0f);
    }

    public void onResumeClick() {
        DebugLog("onResumeClick");
        if (arc != null) {
            isPaused = false;
            showDialog(false,false);
        } else {
            // With no player Archer, resuming reloads the Arena scene.
            onResetClick();
        }
    }

    /// <summary>
    /// Parses text such as "(1.5, -2)" into (1.5, -2). Invariant culture means a dot is always the
    /// decimal separator. Input without a comma throws when p[1] is read.
    /// </summary>
    public Vector2 parseStringToVector2(string s) {
        s = s.Replace("(", string.Empty).Replace(")", string.Empty).Replace(" ", string.Empty);
        string[] p = s.Split(',');
        Vector2 v2 = new Vector2(float.Parse(p[0], System.Globalization.CultureInfo.InvariantCulture),float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture));
        return v2;
    }

    /// <summary>
    /// Adds n to score and writes the new total to Canvas/Score.
    /// </summary>
    public void updateScore(int n) {
        DebugLog("updateScore n:"+n);
        Text txt = (Text)Cache.GetComponent("Canvas/Score", "Text");
        score += n;
        txt.text = score.ToString();
    }

    public void showDialog(bool flag,bool pauseMode) {
        DebugLog("showDialog flag:" + flag);
        Dialog dialog = (Dialog)Cache.GetComponent("dialog", "Dialog");
        // flag shows or hides the dialog, and pauseMode tells it whether this is a pause or a game
        // end. The current score is passed each time.
        dialog.show(flag,pauseMode);
        dialog.setScoreData(score);
    }

    /// <summary>
    /// Builds a UI Image from the whole texture, with a centered pivot and sized to the texture's
    /// pixel dimensions.
    /// </summary>
    GameObject createBgImageObject(string file) {
        DebugLog("createBgImageObject file: "+file);
        GameObject go = new GameObject();
        go.name = file;
        Texture2D t2 = Resources.Load<Texture2D>(file);
        Image i = go.AddComponent<Image>();
        i.sprite = Sprite.Create(t2, new Rect(0, 0, t2.width, t2.height), new Vector2(0.5f, 0.5f));
        RectTransform rect = go.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(t2.width, t2.height);
        return go;
    }
}
