using UnityEngine;

public class Plus1 : MonoBehaviour {

	private Animator ani;

	public Plus1() {
	}

	// Use this for initialization
	void Start () {
		ani = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Needs Start to have run first; until then ani is null.
	/// </summary>
	public void show() {
		ani.SetTrigger("enabled");
	}

	public void reset() {
		ani.ResetTrigger("enabled");
	}
}
