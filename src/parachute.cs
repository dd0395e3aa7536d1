/*
 * Drops a parachute carrying a randomly typed box from a fixed height at a random x, then recycles
 * it. Start fills the type sprites and launches startNewBox, which after startInterval releases
 * the body, picks a type and arms the samolikvidaciya timer, whose expiry calls vzriv to explode
 * the box and schedule a respawn. OnBecameInvisible freezes the body and schedules the next drop.
 * coStart and coSamolikvid hold the pending coroutines, so each one is stopped before it is
 * replaced and at most one of each runs.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class parachute : MyMonoBehaviour
{
    public Vector2 spos;
    public Rigidbody2D rb;
    public BoxCollider2D bc;
    public SpriteRenderer sr;
    public GameObject box;
    public BoxType boxType;
	string[] type_img = {"empty", "apple", "shlem", "roger"};
    public IEnumerator coSamolikvid;
    public IEnumerator coStart;
    public float startInterval = 5;
    public float samolikvidTime = 10;

    //типы изображений
    public SpriteRenderer[] objs = new SpriteRenderer[5];
// empty, apple, shlem, roger

    public void Awake() {
        base.Awake();
        debug = false;
        DebugLog("Awake");

        rb = GetComponent<Rigidbody2D>();
        bc = GetComponent<BoxCollider2D>();
        sr = GetComponent<SpriteRenderer>();
        box = transform.FindChild("box").gameObject;
        // spos keeps the starting y, which every respawn in startNewBox reuses.
        spos = transform.position;
         transform.position = new Vector2(Random.Range(-5f, 5f), spos.y);
    }

    void Start()
    {
        base.Start();
        DebugLog("Start");

        updateBoxTypes();
		coStart = startNewBox();
		StartCoroutine(coStart);

    }

    // Update is called once per frame
    void Update()
    {
    }

    void updateBoxTypes() {
        DebugLog("updateBoxTypes");
        // Only slots 0 to 3 are filled, matching the four type_img names.
        for (int i = 0; i <= 3; ++i )
            objs[i] = (SpriteRenderer) Cache.GetComponent("parashut/box/" + type_img[i], "SpriteRenderer");
    }

	public IEnumerator samolikvidaciya()
	{
	    DebugLog("samolikvidaciya");
		yield return new WaitForSeconds(samolikvidTime);
		vzriv();
	}

	public void vzriv(bool force = false) {
	    DebugLog("vzriv");
		// Explodes only when the box is above bnds.min.y or outside bnds horizontally, unless
		// force is set; otherwise the call does nothing.
		if (box.transform.position.y > bnds.min.y || box.transform.position.x > bnds.max.x ||
		    box.transform.position.x < bnds.min.x || force) {
		    if (coSamolikvid != null) StopCoroutine(coSamolikvid);

            //взрыв
		    GameObject exp = Cache.Get("exp");
            exp.transform.position = box.transform.position;
            Animator anim = (Animator)Cache.GetComponent("exp", "Animator");
            anim.Play("explosion");
            //респавн
		    transform.position = new Vector2(transform.position.x, 6.79f);
            PlayAudioFile("vzriv");
		    if (coStart != null) StopCoroutine(coStart);
		    coStart = startNewBox();
		    if (coStart != null) StartCoroutine(coStart);
		}
	}

	public void OnBecameInvisible() {
		DebugLog("OnBecameInvisible");
	    if (coSamolikvid != null) StopCoroutine(coSamolikvid);

		//зафиксировать
		rb.velocity = Vector2.zero;
		rb.isKinematic = true;
		// Kinematic with zero velocity and reset rotation, the body stays still until startNewBox
		// releases it.
		transform.rotation = new Quaternion();

		// Starts the delayed respawn after startInterval seconds, in place of one still pending.
		if (coStart != null) StopCoroutine(coStart);
		coStart = startNewBox();
		if (coStart != null) StartCoroutine(coStart);
	}

	IEnumerator startNewBox()
	{
	    DebugLog("startNewBox");
		yield return new WaitForSeconds(startInterval);
		//отпустить
		rb.isKinematic = false;
		GetComponent<ConstantForce2D>().enabled = true;
		//родной цвет и позицию
		Color c = sr.color;
		c.a = 255;
		sr.color = c;
		transform.position = new Vector2(Random.Range(-5.5f, 5.5f), spos.y);
		generateBoxType();
		if (coSamolikvid != null) StopCoroutine(coSamolikvid);
		coSamolikvid = samolikvidaciya();
		StartCoroutine(coSamolikvid);

	}

	private void showTypeImage(int i, bool show)
	{
	    DebugLog("showTypeImage i:" + i + " name:" + type_img[i] + " show:" + show);
		// Shows or hides a type by alpha alone: white at full or zero opacity.
		objs[i].color = new Color(1,1,1, show ? 1 : 0);
	}

	private void generateBoxType()
	{
	    DebugLog("generateBoxType");
	    // Hides the previous type first, so only the new type's sprite stays visible.
	    showTypeImage((int)boxType, false);
		// Integer Random.Range excludes its maximum, so with four names this gives 0 to 3.
		boxType = (BoxType)Random.Range(0, type_img.Length);
        showTypeImage((int)boxType, true);
	}


}
