using UnityEngine;
using DG.Tweening;

public class Exp : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Runs when the explosion finishes. It parks the object at (0, 6) instead of destroying it.
	/// </summary>
	public void onExplosionFinish(){
		transform.position = new Vector2(0, 6);
	}
}
