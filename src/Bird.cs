/*
 * Moves this object in a straight line from its starting local position to x 10 over 10 s and
 * restarts the run through the fly coroutine. cofly keeps the current fly instance so it can be
 * stopped before a new one starts. An arrow hit drops the object under physics, pins the arrow to
 * it as a child, and restarts after 5 s. Passing x 9 or leaving the camera view resets it and
 * restarts after 3 s. Each run begins by destroying child arrows named "arrow1".
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class Bird : MyMonoBehaviour {
    private float startInterval = 10f;
    private Vector2 spos;
    private Sequence seq;
    private Tweener tw;
    public Rigidbody2D rb;
    public CircleCollider2D cc;
    IEnumerator cofly;
    Animator ani;
    public bool isKilled;

    // Use this for initialization
    void Start() {
        debug = false;
        DebugLog("Start");
        spos = transform.localPosition;
        rb = GetComponent<Rigidbody2D>();
        cc = GetComponent<CircleCollider2D>();
        ani = GetComponent<Animator>();

        cofly = fly(3f);
        StartCoroutine(cofly);
    }

    private void FixedUpdate() {
        // The check runs every step, so the reset happens at x 9, before the tween reaches x 10.
        if (transform.position.x > 9f) {
            OnBecameInvisible();
        }
    }

    public IEnumerator fly(float delay) {
        DebugLog("fly");
        yield return new WaitForSeconds(delay);
        isKilled = false;
        ani.SetBool("mahaon", true);
        transform.localPosition = spos;
        transform.rotation = new Quaternion();
        rb.velocity = Vector2.zero;
        rb.isKinematic = true;

        // Killing the old tween means only one DOMoveX tween moves the object. The next run is
        // scheduled startInterval after this one starts.
        if (tw != null) tw.Kill();
        tw = transform.DOMoveX(10f, startInterval).SetEase(Ease.Linear);
        delAllArrows();
        cofly = fly(startInterval);
        StartCoroutine(cofly);
    }

    void OnCollisionEnter2D(Collision2D col) {
        DebugLog("OnCollisionEnter2D " + col.gameObject);
        // Only the first arrow counts until the next run clears isKilled.
        if (col.gameObject.name.Contains("arrow") && !isKilled) {
            isKilled = true;
            rb.isKinematic = false;
            tw.Kill();
            ani.SetBool("mahaon",false);
            StopCoroutine(cofly);
            cofly = fly(5f);
            StartCoroutine(cofly);
            arrow ac = col.gameObject.GetComponent<arrow>();
            // The arrow is stopped and parented, so it falls with the object until delAllArrows
            // removes it.
            ac.rb.velocity = Vector2.zero;
            ac.rb.isKinematic = true;
            col.gameObject.transform.SetParent(transform);
            PlayAudioFile("shik");
        }
    }

    private void OnBecameInvisible() {
        DebugLog("OnBecameInvisible");
        if (tw != null) tw.Kill();
        transform.localPosition = spos;
        rb.isKinematic = true;
        // The pending run is stopped before a new one is scheduled, so only one fly chain is
        // active.
        if (cofly != null) StopCoroutine(cofly);
        cofly = fly(3f);
        if (cofly != null) StartCoroutine(cofly);
    }

    public void delAllArrows() {
        DebugLog("delAllArrows");
        foreach (Transform el in transform) {
            if (el.gameObject.name == "arrow1") {
                Destroy(el.gameObject);
            }
        }
    }
}
