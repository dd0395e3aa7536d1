/*
 * Draws a fill bar for a 0..100 value by moving and scaling the "live" child. For example,
 * show(50) gives a y scale of 50 × 1.12 = 56 and y = -0.5551 × 0.5 = -0.27755.
 */
using UnityEngine;
using UnityEngine.UI;

public class Livebar : MyMonoBehaviour
{
	GameObject filler;
	float y_start = -0.5551f;
	float k_p = 1.12f;
	float cur_p = 100;

	// Use this for initialization
	void Start ()
	{
		debug = false;
		filler = transform.FindChild ("live").gameObject;
		show (100);
	}

	/// <summary>
	/// The value is clamped to 0..100 but not redrawn; show does the drawing, and it overwrites
	/// cur_p without clamping.
	/// </summary>
	public void addValue(int v){
		DebugLog("show v:" + v);
		cur_p += v;
		if (cur_p > 100) {
			cur_p = 100;
		}
		if(cur_p < 0){
			cur_p = 0;
		}
	}

	public void show(float v)
	{
		DebugLog("show v:" + v);
		cur_p = v;
		float scale = v * k_p;
		float y = y_start * (1 - 0.01f * v);
		filler.transform.localPosition = new Vector2(
			filler.transform.localPosition.x, y);
		filler.transform.localScale = new Vector3(1, scale, 1);
	}

	
}
