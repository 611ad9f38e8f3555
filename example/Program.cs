// The start: sets "load" as the main menu would, builds the scene and plays the typed input.
using System;
using System.Linq;
using UnityEngine;

static class Program {
	static void Main(string[] args) {
		PlayerPrefs.SetInt("load", args.Contains("load") ? 1 : 0);
		Scene scene = Scene.Build();
		Host.Frame();
		Console.WriteLine(scene.Status());
		string line;
		while ((line = Console.ReadLine()) != null) {
			if (line.Trim() == "")
				continue;
			Console.WriteLine(scene.Play(line) ? scene.Status() : Scene.Commands);
			if (Application.requestedLevel == "MainMenu") {
				Console.WriteLine("MainMenu was asked for; its scene is not part of this project.");
				return;
			}
		}
	}
}
