/*
 * Base behaviour shared by the other scripts. It provides per-instance debug logging, the sound
 * on/off flag from PlayerPrefs "snd", and a pool of four audio sources: the main camera's plus
 * "Audio Source1" to "Audio Source3" found through Cache. It also computes the orthographic
 * camera's visible bounds and plays clips from Resources/Sounds. Awake fills the pool before
 * PlayAudioFile picks a free source from it. PlaySoundList plays entries one after another as a
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MyMonoBehaviour : MonoBehaviour
{
	public AudioSource audio;
	public float delay = 0;
	public bool debug = false;
	public Bounds bnds;
	public bool sndState = true;
	public AudioSource[] audios = new AudioSource[4];
	// Use this for initialization
	public void Awake(){
		debug = false;
		sndState = PlayerPrefs.GetInt("snd", 1) == 1;
		getAudioSource();
	}
	public void Start()
	{
		bnds = OrthographicBounds();
	}
	public AudioSource getFreeAudioSource(){
		DebugLog ("getAudio");

		int i = 0;
		AudioSource a = audio;
		// The first non-null source that is not playing is returned. If there is none, the loop
		// ends on the last slot and that slot is returned whatever its state.
		for (i = 0; i < audios.Length; i++) {
			a = audios [i];
			if (a != null && a.isPlaying == false) {
				break;				
			}
		}

		return a;
	}

	public AudioSource getAudioSource(){
		DebugLog ("getAudio");

		if (audio == null) {
			audio = Camera.main.GetComponent<AudioSource>();
		}
		audios[0] = audio;
		audios[1] = (AudioSource)Cache.GetComponent ("Audio Source1", "AudioSource");
		audios[2] = (AudioSource)Cache.GetComponent ("Audio Source2", "AudioSource");
		audios[3] = (AudioSource)Cache.GetComponent ("Audio Source3", "AudioSource");
		return audio;
	}

	public void DebugLog(string s){
		if (debug) {
			Debug.Log (this.GetType().Name + ": " + s);
		}
	}

	public Bounds OrthographicBounds()
	{
		Camera camera = Camera.main;
		float screenAspect = (float)Screen.width / (float)Screen.height;
		// With orthographicSize 5 on a 1920×1080 screen, the bounds are 10 high and about 17.78
		// wide, centred on the camera, with zero depth.
		float cameraHeight = camera.orthographicSize * 2;
		Bounds bounds = new Bounds(
			camera.transform.position,
			new Vector3(cameraHeight * screenAspect, cameraHeight, 0));			
		return bounds;
}
	public float PlayAudioFile(string filename)
	{
		DebugLog ("PlayAudioFile:" + filename);
		return PlayAudioFile(filename, 1);
	}

	public float PlayAudioFile(string filename, float vol)
	{
		DebugLog ("PlayAudioFile:" + filename + " vol:" + vol);
		// With sound off the method returns 0, so PlaySoundList waits only for its interval.
		if (!sndState) {
			return 0;
		}
		ulong t = 0;

		if (filename == string.Empty)
			return 0;
		// '#' is split before ':', so the spec has the form "name:vol#delay". For example,
		// "boom:0.5#100" gives name "boom", volume 0.5 and t = 100, which AudioSource.Play(ulong)
		// takes as a delay in samples.
		string[] xx = filename.Split('#');
		if (xx.Length > 1) {
			filename = xx [0];
			t = ulong.Parse (xx[1]);
		}
		xx = filename.Split(':');
		if (xx.Length > 1) {
			filename = xx [0];
			vol = float.Parse (xx[1]);
		}
		AudioClip clip = Resources.Load ("Sounds/" + filename, typeof(AudioClip)) as AudioClip;		
		if (clip != null) 
		{
			audio = getFreeAudioSource();
			audio.clip = clip;
			audio.volume = vol;
			// A volume of 0 assigns the clip without playing it, yet the clip's length is still
			// returned.
			if (vol > 0) {
				audio.Play (t);
			}
			DebugLog ("CLIP NAME:" + audio.clip.name + " LENGTH:" + audio.clip.length);
		}		
		// The clip length lets the caller wait until the sound ends.
		return clip != null ? clip.length : 0;
		
	}
	public IEnumerator PlaySoundList(ArrayList arr, float interval, IEnumerator coroutine){
		DebugLog ("PlaySoundList cnt:" + arr.Count + " interval:" + interval + " coroutine:" + coroutine);
		float dur = 0;
		float vol = 1;
		for(int i = 0; i < arr.Count; i++){
			dur = 0;
			vol = 1;
			// Entries use the form "name:vol"; an empty name gives a silent pause of interval
			// seconds.
			string[] x = arr[i].ToString().Split(':');
			if(x.Length > 1){
				vol = float.Parse(x[1]);
			}
			if(x[0] != string.Empty){
				dur = PlayAudioFile(x[0], vol);
			}
			// delay accumulates over every list played and is never reset here.
			delay += dur + interval;
			yield return new WaitForSeconds(dur + interval);
		}
		if (coroutine != null) {
			// The chained coroutine starts only after the last entry's wait.
			StartCoroutine(coroutine);
		}
		yield break; 
	}

}
