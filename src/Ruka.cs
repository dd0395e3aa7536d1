using UnityEngine;

public class Ruka : MyMonoBehaviour {
	private Animator ani;

	public Ruka() {
	}

	// Use this for initialization
	void Start () {
		ani = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The bool stays set until cleared, so hiding needs show(false), unlike a trigger.
	/// </summary>
	public void onFinishShow() {
		DebugLog ("onFinishShow");
		show(false);
	}

	public void show(bool flag) {
		DebugLog ("show flag:" + flag);
		ani.SetBool("enabled", flag);
	}
}
