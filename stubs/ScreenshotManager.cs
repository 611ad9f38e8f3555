// Stand-in for the ScreenshotManager plug-in: with no renderer, the photo it writes is a blank
// one-pixel picture, in the album's folder under Application.persistentDataPath. Not the plug-in's code.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class ScreenshotManager {
	public static event Action ScreenshotFinishedSaving;

	static readonly byte[] blank = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAsTj2FAAAAABJRU5ErkJggg==");

	public static IEnumerator Save(string fileName, string albumName, bool callback) {
		// The frame in which the camera would take the picture.
		yield return null;
		string folder = Path.Combine(Application.persistentDataPath, albumName);
		Directory.CreateDirectory(folder);
		File.WriteAllBytes(Path.Combine(folder, fileName + ".png"), blank);
		if (callback)
			ScreenshotFinishedSaving?.Invoke();
	}
}
