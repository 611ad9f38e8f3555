using UnityEngine;
using System.Collections;

/// <summary>
/// Shows the scene's alerts, the saved notice, the selector and the num bar, and ends a save.
/// </summary>
public class GUIController : MonoBehaviour {
	public static bool isSaved;

	public UIPanel loadingScreen;
	public GameObject[] alerts;
	public GameObject saveNotice;
	public UITexture selector;
	public UILabel numBar;

	public void Alert(int n){
		alerts[n].SetActive(true);
		GetComponent<SceneController>().Alert();
	}

	public void ShowSave(){
		saveNotice.SetActive(true);
	}

	/// <summary>
	/// Shows how many more of this piece may still be placed.
	/// </summary>
	public void SetNumBar(int type, int pieceNum){
		numBar.text = (SceneController.pieceLimit[type, pieceNum] - SceneController.pieceCount[type, pieceNum]).ToString();
	}

	public void ChangeSelector(){
		selector.mainTexture = SceneController.guiT[SceneController.type];
	}

	/// <summary>
	/// Waits the frame in which Save writes, then marks the build saved and leaves or gives the
	/// input back.
	/// </summary>
	public IEnumerator Saving(bool isExit){
		yield return null;
		isSaved = true;
		if(isExit)
			GetComponent<SceneController>().Exit();
		else
			GetComponent<SceneController>().ExitAlertButton();
	}
}
