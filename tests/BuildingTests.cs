/*
 * Tests the building side of the scene with typed commands and checks the piece tables, counters
 * and panels that the game keeps in static fields. Each test inherits Play: Start builds a fresh
 * scene under its own temporary data folder and waits four steps, and Run fails on the first
 * command that Play rejects. Tests run one at a time and Dispose resets the host, because the
 * state is shared between them.
 */
using UnityEngine;
using Xunit;

public class BuildingTests : Play {
	[Fact]
	public void TapPlacesTheChosenBlockInItsColour() {
		Start();
		// Y picks a colour whose green channel is 1. The type stays at 1, the row
		// StartBuildsThePieceTablesAndTurnsInputOn finds selected, so the count lands in
		// pieceCount[1, 0].
		Run("key Y; tap 400 60");
		PieceController block = GameObject.FindGameObjectsWithTag("N")[0].GetComponent<PieceController>();
		Assert.Equal(1, SceneController.pieceCount[1, 0]);
		Assert.Equal(1, SceneController.blockCount);
		Assert.Equal(0.5f, block.transform.position.y, 3);
		Assert.Equal(SceneController.piecesMesh[1, 0], block.geometry.GetComponent<MeshFilter>().mesh);
		Assert.Equal(1f, block.geometry.renderer.material.color.g);
		// Placing a piece marks the scene unsaved, and PauseStopsTimeAndLeavingUnsavedAsksFirst
		// depends on this to get the leave prompt.
		Assert.False(GUIController.isSaved);
	}

	[Fact]
	public void OverTheLimitATapAlerts() {
		Start();
		// With the limit lowered to one, the second tap is the first to pass it, so the count
		// stays at 1 and panel 6 opens with et off.
		SceneController.pieceLimit[1, 0] = 1;
		Run("tap 400 60; tap 300 60");
		Assert.Equal(1, SceneController.pieceCount[1, 0]);
		Assert.True(s.panels[6].activeSelf);
		Assert.False(s.sc.et.enabled);
	}

	[Fact]
	public void DestroyModeRemovesTheTappedPiece() {
		Start();
		// The second tap hits the same screen point, so in destroy mode it removes the block just
		// placed.
		Run("tap 400 60; press DestroyMode; tap 400 60");
		Assert.Equal(0, SceneController.pieceCount[1, 0]);
		Assert.Empty(GameObject.FindGameObjectsWithTag("N"));
	}

	[Fact]
	public void SpecialsStandWhereTappedUpToTheirLimit() {
		Start();
		// G selects type 4, whose limit is 1 at start.
		Run("key G; tap 400 60; wait 14");
		Assert.Single(GameObject.FindGameObjectsWithTag("R"));
		Assert.Equal(1, SceneController.pieceCount[4, 0]);
		Assert.Equal(19f, s.mover.transform.position.y, 2);
		Assert.True(s.sc.ac.allSpecials);
		Assert.False(s.panels[6].activeSelf);
		// A second special would pass that limit, so this tap opens the alert panel instead of
		// placing one.
		Run("tap 400 200");
		Assert.True(s.panels[6].activeSelf);
	}

	[Fact]
	public void HigherPieceHidesTheOneItOverlaps() {
		Start();
		// F picks type 3, a special. Tapped 60 pixels to the right, it overlaps the block, and the
		// block's renderer and collider are turned off.
		Run("tap 400 60; key F; tap 460 60; wait 14");
		PieceController block = GameObject.FindGameObjectsWithTag("N")[0].GetComponent<PieceController>();
		Assert.False(block.geometry.renderer.enabled);
		Assert.False(block.geometry.collider.enabled);
		// Moving the special 10 units along x ends the overlap, and one step later the block shows
		// and collides again.
		GameObject.FindGameObjectsWithTag("R")[0].transform.position += new Vector3(10f, 0f, 0f);
		Run("wait 1");
		Assert.True(block.geometry.renderer.enabled);
		Assert.True(block.geometry.collider.enabled);
		// Colour 2 has a blue channel of 1; it is the colour V selects in KeysPickColoursAndRows.
		block.ChangeColor(2);
		Assert.Equal(1f, block.geometry.renderer.material.color.b);
	}

	[Fact]
	public void MenusTakeInputAndButtonsSelect() {
		Start();
		// An open menu turns et off and hides the joystick, and BackTypeMenu turns et back on at
		// the end.
		Run("press ColorMenu");
		Assert.False(s.sc.et.enabled);
		Assert.False(s.sc.joystic.activeSelf);
		Run("click Colour2");
		// The chosen button keeps alpha 1 and the others in its group drop to 0.5.
		Assert.Equal(0.5f, GameObject.Find("Colour0").GetComponent<UITexture>().alpha);
		Run("press BackColorMenu; press TypeMenu; click Special0");
		Assert.Equal(2, SceneController.colour);
		Assert.Equal(1f, GameObject.Find("Special0").GetComponent<UITexture>().alpha);
		Assert.Equal(0.5f, GameObject.Find("Mid0").GetComponent<UITexture>().alpha);
		Assert.Equal("2", s.guiC.numBar.text);
		// High0 sets type 2, and both the current mesh and the selector texture follow that row of
		// the tables.
		Run("click High0; press BackTypeMenu");
		Assert.Equal(2, SceneController.type);
		Assert.Equal(SceneController.piecesMesh[2, 0], SceneController.pieceMesh);
		Assert.Equal(SceneController.guiT[2], s.guiC.selector.mainTexture);
		Assert.True(s.sc.et.enabled);
	}

	[Fact]
	public void SwitchModeShowsTheEditMenuAndWhitensTheJoystick() {
		Start();
		Run("press SwitchMode");
		Assert.True(SceneController.mode);
		Assert.True(s.panels[8].activeSelf);
		Assert.Equal(1f, s.move.areaColor.a);
		Run("press SwitchMode");
		Assert.False(s.panels[8].activeSelf);
		Assert.Equal(0.01f, s.move.touchColor.a);
	}

	[Fact]
	public void AlertTakesInputAwayAndGivesItBack() {
		Start();
		s.guiC.Alert(0);
		Assert.False(s.sc.et.enabled);
		Assert.False(s.sc.mainGUI.activeSelf);
		Run("press ExitAlertButton");
		Assert.True(s.sc.et.enabled);
		Assert.True(s.sc.joystic.activeSelf);
	}

	[Fact]
	public void KeysPickColoursAndRows() {
		Start();
		// The stored value of 3 reads 0 once the run below has finished.
		PlayerPrefs.SetInt("blockCount", 3);
		Run("key V; key U; key A");
		Assert.Equal(0, PlayerPrefs.GetInt("blockCount"));
		Assert.Equal(2, SceneController.colour);
		Assert.Equal(0, SceneController.type);
		Assert.Equal(SceneController.piecesMesh[0, 0], SceneController.pieceMesh);
		Run("key S");
		Assert.Equal(1, SceneController.type);
		Run("key F");
		Assert.Equal(3, SceneController.type);
		Assert.True(SceneController.isSpecial);
		Run("key G; key T");
		Assert.Equal(4, SceneController.type);
		Assert.Equal(0, SceneController.colour);
	}
}
