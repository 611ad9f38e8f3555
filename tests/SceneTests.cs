/*
 * Checks start-up tables, photo, pause and exit, save and reload, scroll fling, random mesh and
 * music, each on a scene that Play builds in its own data folder. A second Start in the same test
 * reuses that folder and its PlayerPrefs, so with load set it finds what the first scene left
 * there. The music test also writes outside that folder and removes what it made.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SceneTests : Play {
	[Fact]
	public void StartBuildsThePieceTablesAndTurnsInputOn() {
		Start();
		Assert.Equal(100, SceneController.pieceLimit[2, 1]);
		Assert.Equal(2, SceneController.pieceLimit[3, 0]);
		Assert.Equal(1, SceneController.pieceLimit[4, 0]);
		Assert.Equal(new Vector3(1f, 3f, 1f), SceneController.dist[3, 0]);
		Assert.Equal(0, SceneController.pieceCount[3, 0]);
		Assert.Equal(SceneController.piecesMesh[1, 0], SceneController.pieceMesh);
		Assert.True(s.sc.et.enabled && s.sc.joystic.activeSelf && s.sc.mainGUI.activeSelf);
		Assert.False(s.sc.whiteScreen.renderer.enabled);
		Assert.False(s.panels[5].activeSelf);
	}

	[Fact]
	public void PhotoHidesTheGuiWritesTheFileAndShowsTheNotice() {
		Start();
		// The file is written only after a step, so the hidden-GUI checks come before the wait and
		// the file checks come after it.
		s.sc.TakePhoto();
		Assert.False(s.sc.gui.activeSelf);
		Assert.False(s.sc.et.enabled);
		Run("wait 1");
		Assert.True(File.Exists(Path.Combine(data, "Transforma Ixviro", "Mi Foto.png")));
		Assert.True(s.sc.gui.activeSelf);
		Assert.True(s.panels[7].activeSelf);
		Assert.False(SceneController.isPhoto);
	}

	[Fact]
	public void PauseStopsTimeAndLeavingUnsavedAsksFirst() {
		Start();
		// The tap leaves unsaved work, so Salir opens panel 2 and requests no level. Exit then
		// leaves and puts timeScale back from the pause's 0 to 1.
		Run("tap 400 60; press Pause");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(s.panels[1].activeSelf);
		Run("press Salir");
		Assert.True(s.panels[2].activeSelf);
		Assert.Null(Application.requestedLevel);
		Run("press Exit");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("MainMenu", Application.requestedLevel);
	}

	[Fact]
	public void SaveAndReloadRebuildsEveryPiece() {
		Start();
		// Two taps place blocks and F makes the third a type 3 special, which is why the reload
		// expects blockCount 2 and pieceCount[3, 0] 1.
		Run("key U; tap 400 60; key T; key A; tap 340 60; key F; tap 470 60; wait 14; press Save false; wait 1");
		Assert.True(GUIController.isSaved);
		Assert.True(s.sc.et.enabled);
		// Once saved, Salir goes straight to MainMenu without the prompt.
		Run("press Salir");
		Assert.Equal("MainMenu", Application.requestedLevel);
		string[] saved = Pieces();
		// Load set to 1 shows panel 5 with input off until the pieces are rebuilt, checked after
		// 70 waits.
		Start(true);
		Assert.True(s.panels[5].activeSelf);
		Assert.False(s.sc.et.enabled);
		Run("wait 70");
		Assert.Equal(saved, Pieces());
		Assert.Equal(2, SceneController.blockCount);
		Assert.Equal(1, SceneController.pieceCount[3, 0]);
		Assert.False(s.panels[5].activeSelf);
		Assert.True(s.sc.et.enabled);
	}

	/// <summary>
	/// Takes the first two N objects and the first R object (i % 2 gives index 0, 1, then 0) in the
	/// order the tag lookup returns. Position and rotation use the round-trip R format, so equal
	/// lines mean exactly equal floats after reload.
	/// </summary>
	static string[] Pieces() {
		string[] pieces = new string[3];
		for (int i = 0; i < 3; i++) {
			GameObject g = GameObject.FindGameObjectsWithTag(i < 2 ? "N" : "R")[i % 2];
			PieceController pc = g.GetComponent<PieceController>();
			pieces[i] = g.transform.position.ToString("R") + " " + g.transform.rotation.ToString("R") + " " + pc.type + pc.pieceNum + pc.colour + " " + pc.geometry.renderer.material.color.r;
		}
		return pieces;
	}

	[Fact]
	public void ReloadWithNothingSavedComesUpEmpty() {
		Start(true);
		Run("wait 70");
		Assert.Empty(GameObject.FindGameObjectsWithTag("N"));
		Assert.True(s.sc.et.enabled);
		Assert.False(s.sc.whiteScreen.renderer.enabled);
	}

	[Fact]
	public void ScrollDragsFlingsAndSnapsBack() {
		Start();
		float y = s.scroll.transform.localPosition.y;
		// A 40-pixel drag moves the scroll 0.15 down and leaves a velocity of -1.5, and after 20
		// waits it rests at -0.5 with no speed.
		Run("tap 234 240; drag 234 240 40");
		Assert.Equal(y - 0.15f, s.scroll.transform.localPosition.y, 2);
		Assert.Equal(-1.5f, s.scroll.GetComponent<Rigidbody>().velocity.y, 2);
		Run("wait 20");
		Assert.Equal(-0.5f, s.scroll.transform.localPosition.y, 2);
		Assert.Equal(0f, s.scroll.GetComponent<Rigidbody>().velocity.y);
	}

	[Fact]
	public void RandomMeshAndRenderQueue() {
		Start();
		Mesh mesh = s.randomRock.GetComponent<MeshFilter>().mesh;
		Assert.Contains(mesh, SceneController.randomMesh);
		Assert.Equal(mesh, s.randomRock.GetComponent<MeshCollider>().sharedMesh);
		Material[] mats = s.water.renderer.materials;
		// The first material's queue is raised to 3000, while the second keeps the Material
		// default of 2000.
		Assert.Equal(3000, mats[0].renderQueue);
		Assert.Equal(2000, mats[1].renderQueue);
	}

	[Fact]
	public void MusicPlaysTheFirstFileAgainAndAgain() {
		Start();
		// With no music file the clip stays null and a step still succeeds.
		Assert.Null(s.music.GetComponent<AudioSource>().clip);
		Assert.True(s.Play("wait 1"));
		// The folder is deleted in finally only if this test created it.
		bool made = !Directory.Exists("/mnt/sdcard");
		Directory.CreateDirectory("/mnt/sdcard/music");
		// At the stub's 176400 bytes per second, 17640 bytes make a 0.1 s clip, which bounds the
		// playing time checked after the waits.
		File.WriteAllBytes("/mnt/sdcard/music/song.wav", new byte[17640]);
		try {
			Start();
			AudioSource source = s.music.GetComponent<AudioSource>();
			Assert.Equal("song.wav", source.clip.name);
			Run("wait 10");
			Assert.True(source.isPlaying);
			Assert.InRange(source.time, 0f, 0.1f);
		} finally {
			File.Delete("/mnt/sdcard/music/song.wav");
			if (made)
				Directory.Delete("/mnt/sdcard", true);
		}
	}
}
