/*
 * Handles a crate's contacts, with the crate's type read from the parachute component on its
 * parent. A solid collision with an active object whose name contains "shlem" only matters for
 * Archer crates: it hides that object and calls vzriv(true). A trigger contact with a named body
 * part finds that part's Archer, applies the effect for the crate's type, and calls vzriv unless
 * the crate is Empty.
 */
using UnityEngine;

public class Box : MyMonoBehaviour {
	parachute p;
	// Use this for initialization
	void Start () {
		// The crate must be a child of the object that carries parachute, and this must run before
		// any contact, because both callbacks read p.boxType.
		p = transform.parent.gameObject.GetComponent<parachute>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		DebugLog("OnCollisionEnter2D " + col.gameObject);
		if (col.gameObject.name.Contains("shlem") && col.gameObject.activeSelf && p.boxType == BoxType.Archer) 
		{
			DebugLog("archer");
			col.gameObject.SetActive(false);
			p.vzriv(true);
		}
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		DebugLog("OnTriggerEnter2D " + col.gameObject);
		if (col.gameObject.name.Contains("head") || col.gameObject.name.Contains("body") || col.gameObject.name.Contains("hand") || col.gameObject.name.Contains("leg"))
		{
			DebugLog("enemy");
			GameObject g;
			if (col.gameObject.name.Contains("hand"))
			{
				// Hand colliders sit one level deeper than head, body and leg, so their Archer is
				// on the grandparent.
				g = col.gameObject.transform.parent.parent.gameObject;
			}
			else
			{
				g = col.gameObject.transform.parent.gameObject;
			}
			Archer a = g.GetComponent<Archer>();
			// Archer crates and any other type fall through to default, so they have no effect on
			// the opponent here.
			switch (p.boxType)
			{
			case BoxType.Roger:
				a.popadanie(1001);
				break;
			case BoxType.Apple:
				a.lechenie();
				break;
			case BoxType.Shlem:
				a.odelShlem();
				break;
			default:
				break;
			}
			// An Empty crate leaves the touched opponent unaffected and is not exploded.
			if (p.boxType != BoxType.Empty)
			{
				p.vzriv(true);
			}
		}

	}



}
