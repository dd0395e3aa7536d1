/*
 * Shows or hides a dialog through the Animator bool "visible". When the dialog has "pause" and
 * "gameover" children, it makes exactly one of their images opaque. setScoreData writes the score
 * into cached Text fields and keeps the highest score in PlayerPrefs under "best".
 */
using UnityEngine;
using UnityEngine.UI;

public class Dialog : MyMonoBehaviour
{
	Animator ani;
	Image pause;
	Image gameover;

	// Use this for initialization
	void Start ()
	{
		ani = GetComponent<Animator>();
		// Both children are optional; without them pause stays null and show skips the colour
		// switch.
		if(transform.FindChild("pause") != null){
			pause = transform.FindChild("pause").gameObject.GetComponent<Image>(); 
			gameover = transform.FindChild("gameover").gameObject.GetComponent<Image>();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void setScoreData(int score){
		DebugLog ("setScoreData score:" + score);
		((Text)Cache.GetComponent ("Canvas1/dialog/txtScore", "Text")).text = score.ToString();
		int best = PlayerPrefs.GetInt ("best", 0);
		// The comparison is strict: with best 40 and score 55 it saves and shows 55, while a score
		// of 40 leaves the saved value untouched.
		if (best < score) {
			best = score;
			PlayerPrefs.SetInt ("best", score);
		}
		((Text)Cache.GetComponent ("Canvas1/dialog/txtBest", "Text")).text = best.ToString();
	}
		

	public void show(bool flag, bool pauseModes)
	{
		DebugLog ("show flag:" + flag + " pauseModes:" + pauseModes);
		// Only showing changes the alphas; hiding keeps whatever was set last time.
		if (flag && pause != null) {
			Color c = new Color(1, 1, 1, 1);
			if (pauseModes){
				c.a = 1;
				pause.color = c;
				c.a = 0;
				gameover.color = c;
			}
			else{
				c.a = 0;
				pause.color = c;
				c.a = 1;
				gameover.color = c;
			}
		}
		ani.SetBool ("visible", flag);
	}

}
