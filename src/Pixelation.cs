using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Writes the savegame thumbnail: when screenshotPath is set, the screen is captured at the end of
/// that frame, pixelated down and saved there as PNG. The GUI scene holds one.
/// </summary>
public class Pixelation : MonoBehaviour {
	public static string screenshotPath = string.Empty;

	/// <summary>
	/// Screen pixels per thumbnail pixel in each direction (1280x720 gives 160x90).
	/// </summary>
	private const int SCALE = 8;

	private bool capturing = false;

	void Update() {
		if (!capturing && !string.IsNullOrEmpty(screenshotPath)) {
			StartCoroutine(capture());
		}
	}

	private IEnumerator capture() {
		capturing = true;
		yield return new WaitForEndOfFrame();

		Texture2D shot = new Texture2D(Screen.width, Screen.height);
		shot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		shot.Apply();
		int w = Mathf.Max(1, shot.width / SCALE);
		int h = Mathf.Max(1, shot.height / SCALE);
		Color[] pixels = new Color[w * h];
		// Nearest neighbour: one screen pixel per block, no smoothing.
		for (int y = 0; y < h; y++) {
			for (int x = 0; x < w; x++) {
				pixels[y * w + x] = shot.GetPixel(x * SCALE, y * SCALE);
			}
		}
		Texture2D thumb = new Texture2D(w, h);
		thumb.SetPixels(pixels);
		thumb.Apply();

		File.WriteAllBytes(screenshotPath, thumb.EncodeToPNG());
		Debug.Log("Pixelation: thumbnail " + w + "x" + h + " written to " + screenshotPath);
		screenshotPath = string.Empty;
		Destroy(shot);
		Destroy(thumb);
		capturing = false;
	}
}
