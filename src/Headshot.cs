using UnityEngine;

public class Headshot : MonoBehaviour {
	private Animator ani;

	public Headshot() {
	}

	// Use this for initialization
	void Start () {
		ani = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void show() {
		ani.SetTrigger("enabled");
	}

	/// <summary>
	/// Clears a trigger not yet consumed, so a queued show never plays.
	/// </summary>
	public void reset() {
		ani.ResetTrigger("enabled");
	}
}
