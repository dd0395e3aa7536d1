using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Made by Initiate.Fade. Once start is set it covers the screen with fadeColor at fadeDamp per
/// second, loads fadeScene when fully covered, uncovers it again and destroys itself.
/// </summary>
public class Fader : MonoBehaviour {
	public bool start = false;
	public float fadeDamp = 0.0f;
	public string fadeScene;
	public Color fadeColor;
	float alpha = 0.0f;
	bool isFadeIn = false;

	void Awake () {
		DontDestroyOnLoad(gameObject);
	}

	void OnGUI () {
		if (!start)
			return;
		fadeColor.a = alpha;
		GUI.color = fadeColor;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Texture2D.whiteTexture);
		if (!isFadeIn) {
			alpha = Mathf.Clamp01(alpha + fadeDamp * Time.deltaTime);
			if (alpha >= 1) {
				isFadeIn = true;
				SceneManager.LoadScene(fadeScene);
			}
		} else {
			alpha = Mathf.Clamp01(alpha - fadeDamp * Time.deltaTime);
			if (alpha <= 0)
				Destroy(gameObject);
		}
	}
}
