/*
 * Runs the menu scene's input and buttons. OnGUI turns mouse and first-touch events into a
 * ClickState plus a screen position, and FixedUpdate consumes that state. On Began it raycasts the
 * UI and toggles the pause dialog when the top hit is tagged DRAGGED; on Ended it clears the
 * captured object. The sound setting is stored under the PlayerPrefs key "snd" and shown by
 * activating one of two buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Main : MyMonoBehaviour
{
	Canvas canvas;
	bool leftMouseDown = false;
	ClickState click;
	Vector3 pos;
	GameObject obj;
	public bool isPaused = false;
	GameObject snd;
	GameObject snd1;
	// Use this for initialization
	public new void Awake()
	{
		debug = false;
		Cache.Clear ();
	}
	void Start ()
	{	
		// This reads the same key that onSoundClick writes, so the button state survives restarts.
		sndState = PlayerPrefs.GetInt("snd", 1) == 1;
		snd = Cache.Get("btnSound");
		snd1 = Cache.Get("btnSound1");
		showSoundState ();
	}

	// Update is called once per frame
	void Update () {
	}

	void OnGUI(){
		// OnGUI can run several times in a frame, and the guard stops repeated calls from
		// overwriting a Began that FixedUpdate has not consumed yet.
		if(Input.GetMouseButtonDown(0) && click != ClickState.Began){
			DebugLog("set state Began");
			leftMouseDown = true;
			click = ClickState.Began;
			pos = Input.mousePosition;
		}else if(Input.GetMouseButtonUp(0) && click != ClickState.Ended){
			DebugLog("set state Ended");
			leftMouseDown = false;
			click = ClickState.Ended;
			pos = Input.mousePosition;
		}
		if(leftMouseDown && Event.current.type == EventType.MouseDrag){
			DebugLog ("set state Moved");
			click = ClickState.Moved;
			pos = Input.mousePosition;
		}
		// Touch runs after the mouse checks, so when a touch is present its phase and position
		// win.
		if(Input.touchCount > 0){
			DebugLog("Touch detected");
			Touch touch = Input.GetTouch(0);
			switch(touch.phase){
			case TouchPhase.Began:
				DebugLog("Began Pos: " + touch.position);
				click = ClickState.Began;
				break;
			case TouchPhase.Moved:
				DebugLog("Moved Pos: " + touch.position);
				click = ClickState.Moved;
				break;
			case TouchPhase.Ended:
				DebugLog("Ended Pos: " + touch.position);
				click = ClickState.Ended;
				break;
			default:
				break;
			}
			pos = touch.position;
		}
	}

	void FixedUpdate(){
		// Only the logs use t1.
		Vector3 t1 = Camera.main.ScreenToWorldPoint (pos);			
		switch(click){
		case ClickState.Began:
			DebugLog("BEGAN POS:" + pos + "t1:" + t1);
			PointerEventData pointerData = new PointerEventData(EventSystem.current);
			pointerData.position = pos;
			List<RaycastResult> results = new List<RaycastResult>();
			EventSystem.current.RaycastAll(pointerData, results);
			int counter = 0;
			foreach(var res in results){
				// The counter stops the loop after the first result, so only the topmost raycast
				// hit can be captured.
				if(counter > 0){
					break;
				}
				if(res.gameObject.tag.Equals("DRAGGED")){
					obj = res.gameObject;
					DebugLog ("Captured " + obj);
					onBackgroundClick();
					break;
				}
				counter++;
			}
			// Resetting to None makes each Began act once, even if several physics steps run
			// before the next input.
			click = ClickState.None;
			break;
		case ClickState.Moved:
			DebugLog("MOVED " + obj + " POS: " + pos);
			break;
		case ClickState.Ended:
			DebugLog("ENDED POS:" + pos);
			obj = null;
			click = ClickState.None;
			break;
		default:
			break;
		}
	}

	public void onStartClick(){
		DebugLog ("onStartClick");
		Initiate.Fade ("Arena", Color.black, 6f);
	}
	
	public void onSoundClick(){
		DebugLog ("onSoundClick");
		sndState = !sndState;
		PlayerPrefs.SetInt ("snd", sndState ? 1 : 0);
		showSoundState ();
	}

	public void onBackgroundClick(){
		DebugLog ("onBackgroundClick");
		isPaused = !isPaused;
		showDialog (isPaused);
	}

	public void onBgSelectClick(GameObject o){
		DebugLog ("onBgSelectClick o:" + o);
		// The name's last character is the background index: "bg3" stores 3. A non-digit last
		// character makes int.Parse throw.
		string key = o.name.Substring (o.name.Length - 1);
		PlayerPrefs.SetInt ("bg", int.Parse (key));
		onBackgroundClick ();
	}

	public void showSoundState(){
		DebugLog ("showSoundState");
		if (sndState) {
			snd.SetActive(true);
			snd1.SetActive(false);
		} else {
			snd.SetActive(false);
			snd1.SetActive(true);
		}
	}

	public void showDialog(bool flag){
		DebugLog ("showDialog flag:" + flag);
		Dialog d = (Dialog)Cache.GetComponent ("dialog", "Dialog");
		// Passing false for pauseModes makes the gameover image opaque whenever the dialog is
		// shown.
		d.show (flag, false);
	}

}
