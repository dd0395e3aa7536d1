/*
 * Holds two static helpers. A Canvas extension maps a world point to coordinates measured from the
 * canvas centre, and Initiate.Fade creates a "Fader" object configured with a target scene, colour
 * and damp.
 */
using UnityEngine;
using DG.Tweening;
    public static class CanvasExtensions
    {
        public static Vector2 WorldToCanvas(this Canvas canvas, Vector3 world_position, Camera camera = null)
        {
            if (camera == null)
                camera = Camera.main;

            Vector3 viewport_position = camera.WorldToViewportPoint(world_position);
            RectTransform canvas_rect = canvas.GetComponent<RectTransform>();

            // Viewport 0..1 is scaled to the canvas size and shifted by half of it. On an 800-wide
            // canvas, viewport x 0.75 gives 600 - 400 = 200, and (0.5, 0.5) gives (0, 0).
            return new Vector2((viewport_position.x * canvas_rect.sizeDelta.x) - (canvas_rect.sizeDelta.x * 0.5f),
                               (viewport_position.y * canvas_rect.sizeDelta.y) - (canvas_rect.sizeDelta.y * 0.5f));
        }
    }

public static class Initiate {
	public static void Fade(string scene, Color col, float damp){
		GameObject init = new GameObject();
		init.name = "Fader";
		init.AddComponent<Fader>();
		Fader fader= init.GetComponent<Fader>();
		fader.fadeDamp = damp;
		fader.fadeScene = scene;
		fader.fadeColor = col;
		fader.start = true;
	}
}
