/*
 * Places, removes or refuses pieces where the player taps. While enabled it listens for simple
 * taps and casts a ray from the main camera at the Touch layer. It then reads SceneController's
 * static mode, type and piece: it removes the tapped piece when not placing, hands a special to
 * Mover's ToZenithSpecial coroutine, places a block within its limit, or raises alert 0.
 */
using UnityEngine;

/// <summary>
/// Takes the taps on the ground: places the chosen block or special, or removes a piece in destroy
/// mode.
/// </summary>
public class GroundController : MonoBehaviour {
	public Rect[] _safeAreas;
	public Mover mover;
	public GUIController guiC;

	int touchMask;

	void OnEnable(){
		EasyTouch.On_SimpleTap += OnTap;
	}

	void OnDisable(){
		EasyTouch.On_SimpleTap -= OnTap;
	}

	void Start(){
		// Touch is layer 8 in the example scene, so the mask is 1 << 8 = 256.
		touchMask = 1 << LayerMask.NameToLayer("Touch");
	}

	void OnTap(Gesture gesture){
		RaycastHit hit;
		if(!Physics.Raycast(Camera.main.ScreenPointToRay(gesture.position), out hit, 1000f, touchMask))
			return;
		int t = SceneController.type;
		int p = SceneController.pieceNum;
		if(!SceneController.putObj){
			// The ray hits a piece's Geometry child, so the controller is looked up on its parent;
			// the ground has no parent and is left alone.
			PieceController pc = hit.transform.parent == null ? null : hit.transform.parent.GetComponent<PieceController>();
			if(pc != null)
				Destroy(pc.gameObject);
		}else if(t > 2){
			StartCoroutine(mover.ToZenithSpecial(hit.point, hit));
		}else if(SceneController.pieceCount[t, p] < SceneController.pieceLimit[t, p]){
			GameObject newPiece = Instantiate(SceneController.blockPrefab, hit.point + hit.normal * SceneController.dist[t, p].y, Quaternion.identity) as GameObject;
			newPiece.GetComponent<PieceController>().InitTap(hit.normal, t, p, SceneController.colour);
			SceneController.blockCount++;
		}else{
			guiC.Alert(0);
		}
	}

	public void SpecialObj(RaycastHit hit, Vector3 pos){
		GameObject newPiece = Instantiate(SceneController.spcPrefabs[SceneController.type - 3, SceneController.pieceNum], pos, Quaternion.identity) as GameObject;
		newPiece.GetComponent<PieceController>().InitTap(hit.normal, SceneController.type, SceneController.pieceNum, SceneController.colour);
	}
}
