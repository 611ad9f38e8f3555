using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's scene in a folder of its own and plays typed commands, as the start does.
/// </summary>
public class Play : IDisposable {
	protected readonly string data = Directory.CreateTempSubdirectory().FullName;
	protected Scene s;

	protected Scene Start(bool load = false) {
		Application.persistentDataPath = data;
		PlayerPrefs.SetInt("load", load ? 1 : 0);
		s = Scene.Build();
		Run("wait 4");
		return s;
	}

	protected void Run(string commands) {
		foreach (string c in commands.Split(';'))
			Assert.True(s.Play(c.Trim()), c);
	}

	public void Dispose() {
		Host.Reset();
		SceneController.isPause = false;
		Directory.Delete(data, true);
	}
}
