/*
 * Moves a projectile. fire stops its tweens, launches it with a velocity, renames it "arrow1" and
 * re-parents it under "Space". While it flies, each physics step turns it along its velocity and
 * destroys it once it leaves the sides or bottom of the camera bounds. Contacts are routed by the
 * hit object's name: crates, helmets ("shlem"), parachutes, apples and the body parts of an Archer
 * other than owner. isProcessed makes later contacts return early and stops the rotation updates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class arrow : MyMonoBehaviour
{
	public string owner;
	public Archer archer;
	public int znak = 1;
	public Rigidbody2D rb;
	public BoxCollider2D bc;
	public bool isProcessed;

	// Use this for initialization
	public new void Awake ()
	{
		// base.Awake fills the audio pool and sound flag, and base.Start below computes the bnds
		// that the off-screen check uses.
		base.Awake ();
		debug = false;
		DebugLog ("Awake");
		rb = GetComponent<Rigidbody2D> ();
		bc = GetComponent<BoxCollider2D> ();
	}

	void Start ()
	{	
		DebugLog ("Start");
		base.Start();
	}

	void FixedUpdate ()
	{
		updateArrowAngle ();
	}

	void updateArrowAngle ()
	{
		// Arrows that are stopped, kinematic (stuck) or already processed keep their last angle.
		if (rb.velocity.magnitude > 0.01 && !rb.isKinematic && !isProcessed) {					
			float angleRad = Mathf.Atan2 (rb.velocity.y, rb.velocity.x);

			float angle = angleRad * Mathf.Rad2Deg;
			transform.eulerAngles = new Vector3(0, 0, angle);
			// The off-screen test runs every physics step, not only when Unity reports the
			// renderer became invisible.
			OnBecameInvisible();
		}
	}

	void OnCollisionEnter2D (Collision2D col)
	{
		DebugLog ("OnCollisionEnter2D " + col.gameObject);
		if (isProcessed) {
			return;
		}
		string parentName = (col.gameObject.transform.parent != null ? col.gameObject.transform.parent.name : string.Empty);
		if (col.gameObject.name.Contains ("arrow") && col.gameObject.GetComponent <Rigidbody2D>().isKinematic) {
		}
		// A crate hit applies the crate's effect to this arrow's own archer rather than to the
		// crate's target, then destroys the arrow.
		if (col.gameObject.name.Contains ("box")) {
			parachute p = col.gameObject.transform.parent.GetComponent<parachute>();
			p.vzriv(true);
			switch(p.boxType){
				case BoxType.Apple:
					archer.lechenie();
					break;
				case BoxType.Shlem:
					archer.odelShlem ();
					break;
				case BoxType.Roger:
					archer.popadanie (1001);
					break;
				default:
					break;
			}
			Destroy (transform.gameObject);
			return;
		}
		// Another archer's helmet is handed to physics, and that archer's head collider becomes a
		// trigger, so later hits on the head reach OnTriggerEnter2D.
		if (parentName != owner && col.gameObject.name.Contains ("shlem")) {
			Rigidbody2D shlemRb = col.gameObject.GetComponent<Rigidbody2D>();
			shlemRb.isKinematic = false;
			GameObject h = col.gameObject.transform.parent.gameObject;
			h = h.transform.Find("head").gameObject;
			CircleCollider2D cc = h.GetComponent <CircleCollider2D>();
			cc.isTrigger = true;
			isProcessed = true;
			
			PlayAudioFile("dzin");
		}
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		DebugLog("OnTriggerEnter2D " + other.gameObject);
		if (isProcessed) {
			return;
		}
		string parentName = (other.gameObject.transform.parent != null ? other.gameObject.transform.parent.name : string.Empty);
		// A parachute hit makes the canopy transparent and disables its constant force. The arrow
		// is not marked processed, so it keeps flying.
		if (other.gameObject.name.Contains ("parashut")) 
		{
			SpriteRenderer sr = other.gameObject.GetComponent<SpriteRenderer>();
			Color c = sr.color;
			c.a = 0.0f;
			sr.color = c;
			ConstantForce2D rbc = other.gameObject.GetComponent<ConstantForce2D>();
			rbc.enabled = false;
		}
		else if(other.gameObject.name.Contains ("bird")){
			
		}else{
		// Parts whose parent is named owner are skipped, so the arrow ignores its own shooter, and
		// other arrows are ignored too.
		if (parentName != owner && !other.gameObject.name.Contains ("arrow")) {
						DebugLog ("Popal v: " + parentName + " kuda:" + other.gameObject.name);
						GameObject obj = other.gameObject.transform.parent.gameObject;
						Archer ar = obj.GetComponent<Archer> ();
						// An apple heals the shooter, plays its particle system, and is destroyed
						// once the particle duration has elapsed.
						if (other.gameObject.name == "apple" && archer != null) {
							archer.lechenie ();
							ParticleSystem ps = other.gameObject.GetComponent<ParticleSystem>();
							var emission = ps.emission;
							emission.enabled = true;
							ps.Play();
							var seq = DOTween.Sequence();
		seq.AppendInterval(ps.duration);
		seq.OnComplete(()=>{
										Destroy (other.gameObject);
			});
			isProcessed = true;
						} else if (other.gameObject.name.Contains ("shlem")) {
							Rigidbody2D shlemRb = other.gameObject.GetComponent<Rigidbody2D>();
							shlemRb.isKinematic = false;
							// The helmet is pushed sideways against the hit archer's znak: znak 1
							// gives velocity (-3, 0).
							shlemRb.velocity = new Vector2(-ar.znak * 3, 0);
			isProcessed = true;
			
							PlayAudioFile("dzin");
						} else if (!other.gameObject.name.Contains ("platform") && ar != null) {
								// The arrow sticks by stopping, turning kinematic and trigger, and
								// parenting to the hit archer so it moves with them.
								rb.velocity = Vector2.zero;
								rb.isKinematic = true;
																bc.isTrigger = true;
								transform.SetParent(obj.transform);
								// t is the value passed to popadanie: 1 by default, 2 for leg, 3
								// for hand, 4 for body and 1001 for head. A later match overrides
								// an earlier one when a name contains several of these parts.
								int t = 1;
								if (other.gameObject.name.Contains("leg")){
									t = 2;
									PlayAudioFile("boom");
								}
								if (other.gameObject.name.Contains("hand")){
									t = 3;
									PlayAudioFile("boom");
								}
								if (other.gameObject.name.Contains("body")){
									t = 4;
									PlayAudioFile("boom");
								}
								if (other.gameObject.name.Contains("head")){
									t = 1001;
									ar.headshot.show();
									ArrayList al = new ArrayList(2);
									al.Add("mech");
									al.Add("death");
									// The interval is 0, so "death" starts as soon as "mech" has
									// run its full length.
									StartCoroutine( PlaySoundList(al, 0f, null) );
								}
								ar.popadanie(t);
								isProcessed = true;
						}
			}
		}
	}

	void OnBecameInvisible ()
	{
		DebugLog ("OnBecameInvisible");
		// Only the bottom and side edges count, so an arrow above the top edge is kept and can
		// fall back into view.
		if (gameObject.transform.position.y < bnds.min.y || gameObject.transform.position.x < bnds.min.x || gameObject.transform.position.x > bnds.max.x) {
			Destroy (gameObject);
			Cache.Remove(name);
		}
	}

	public void fire (Vector2 v1)
	{
		DebugLog ("fire v1:" + v1);
		// Any DOTween tweens on this transform are stopped before physics takes over its motion.
		DOTween.Kill (transform);
		if (rb != null) {
			if(v1.magnitude < 0.2){
				// Weak shots are boosted: a velocity of magnitude 0.1 becomes 0.5.
				v1 *= 5;
			}
			rb.isKinematic = false;
			rb.velocity = v1;
			bc.isTrigger = false;
			name = "arrow1";
			transform.SetParent(Cache.Get("Space").transform);

			PlayAudioFile("shoot");
		}
	}
}
