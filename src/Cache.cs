/*
 * Static string-keyed cache of scene GameObjects and their components. Get(string) falls back to
 * GameObject.Find, and Get(GameObject, key) finds a child path under the object looked up by that
 * object's name. Component lookups build keys of the form "key.Type" or "objName/key.Type" and
 * store only successful results. Main.Awake calls Clear, and Remove drops an object together with
 * its component entries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

static class Cache
{
	public static bool debug = false;
	public static int counter = 0;
	static Dictionary<string, GameObject> _cache = new Dictionary<string, GameObject>(5);
	static Dictionary<string, Image> _imgs = new Dictionary<string, Image>();
	static Dictionary<string, Component> _comps = new Dictionary<string, Component>();

	public static void Add(string key, GameObject obj){
		// Dictionary.Add throws on a duplicate key, so the lookup methods call this only after a
		// miss.
		_cache.Add (key, obj);
	}

	public static void AddImage(string key, Image obj)
	{
		AddComponent (key, obj);
	}

	public static void AddComponent(string key, Component obj)
	{
		_comps.Add (key, obj);
	}

	public static Component GetComponent(string key, string componentType)
	{
		DebugLog ("call GetComponent " + key + " componentType:" + componentType);
		Component c = null;
		// For example, GetComponent("dialog", "Dialog") caches under "dialog.Dialog".
		string cKey = key + "." + componentType;
		// Unity's overloaded null check treats a destroyed component as null, so a stale entry is
		// looked up again and its key overwritten.
		if (_comps.ContainsKey (cKey) && _comps [cKey] != null) {
			c = _comps [cKey];
		} else {
			GameObject o = Get (key);
			if (o != null) {
				c = o.GetComponent(componentType);
				if(c != null){
					AddComponent(cKey, c);
				}
			}
		}
		return c;
	}

	public static Component GetComponent(GameObject o, string key, string componentType)
	{
		DebugLog ("call GetComponent " + o + "key:" + key + " componentType:" + componentType);
		Component c = null;
		// For example, child "head" of object "Player" with type Image gives the key
		// "Player/head.Image".
		string cKey = o.name + "/" + key + "." + componentType;
		if ( _comps.ContainsKey (cKey)) 
		{
			c = _comps [cKey];
		} else {
			GameObject t = Get (o, key);
			if (t != null) {
				c = t.GetComponent(componentType);
				if(c != null){
					AddComponent(cKey, c);
				}
			}
		}
		return c;
	}
	
	public static Image GetImage(string key)
	{
		DebugLog ("call GetImage key:" + key);
		return (Image)GetComponent (key, "Image");
	}

	public static Image GetImage(GameObject o, string key)
	{
		DebugLog ("call GetImage " + o + " key:" + key);
		return (Image)GetComponent (o, key, "Image");
	}

	public static GameObject Get(GameObject o, string key){
		DebugLog ("call GameObject " + o + " key:" + key);
		GameObject i = null;
		string cKey = o.name + "/" + key;
		if (_cache.ContainsKey (cKey)) {
			i = _cache [cKey];
		} else {
			// The parent is found again by its name through Get(string), not taken from o, and
			// Transform.Find accepts slash-separated child paths.
			Transform t = Get (o.name).transform.Find (key);
			i = t != null ? t.gameObject : null;
			if (i != null) {
				Add(cKey, i);
			}
		}
		return i;
	}

	public static GameObject Get(string key){
		DebugLog ("call GameObject key:" + key);
		GameObject i = null;
		if (_cache.ContainsKey (key)) {
			i = _cache [key];
		} else {
			i = GameObject.Find (key);
			if (i != null) {
				Add(key, i);
			}
		}
		return i;
	}

	public static void Clear()
	{
		_cache.Clear ();
		_imgs.Clear();
		_comps.Clear ();
	}

	public static void Remove(string key)
	{
		DebugLog ("Remove key:" + key);
		// The keys are copied first because removing entries while enumerating the Keys collection
		// throws.
		string[] arr = new string[_comps.Keys.Count];
		_comps.Keys.CopyTo (arr, 0);
		foreach (var el in arr) {
			// This is a substring match, so Remove("arrow1") drops "arrow1.Image" and also
			// "x/arrow1.Image".
			if(el.Contains(key + "."))
			{
				_comps.Remove(el);
			}
		}
		_cache.Remove (key);
	}

	public static void DebugLog(string s){
		// This static flag is separate from the per-instance debug flag in MyMonoBehaviour.
		if (debug) {
			Debug.Log(s);
		}
	}
}
