/*
 * Holds a placed piece's type, number, colour and distance entry from SceneController. InitL (mesh
 * chosen by type and number) or InitTap (the current pieceMesh, aligned to a surface normal) add
 * it to SceneController.pieceCount, and OnDestroy subtracts it and marks the scene unsaved. Types
 * of 3 or more keep their own mesh and colour. A piece entering the trigger of a higher type hides
 * its geometry until that piece leaves.
 */
using UnityEngine;

public class PieceController : MonoBehaviour 
{
	public Vector3 	saveDist;
	public int		type;
	public int		pieceNum;
	public PieceController	son;
	public int		colour;
	public bool     isSpecial = false;
	public Transform geometry;
	 GameObject	newPice;
	Vector3	pos;
	float	tmpX;
	float	tmpY;
	float	tmpZ;
	
	void Start()
	{
		geometry = this.transform.GetChild(0);
	}
	
	void OnDestroy()
	{
		// Pairs with the increment in InitL and InitTap, keeping the per-type count used for
		// placement limits.
		SceneController.pieceCount[type, pieceNum]--;
		GUIController.isSaved = false;
	}

	void OnTriggerEnter(Collider other)
	{

		if(other.GetComponent<PieceController>() != null)
		{
			// Only a strictly higher type hides this piece; pieces of equal type stay visible
			// together.
			if( other.GetComponent<PieceController>().type > type)
			{
				geometry.renderer.enabled = false;
				geometry.collider.enabled = false;
			}
		}
	}
	void OnTriggerExit(Collider other)
	{
		
		if(other.GetComponent<PieceController>() != null)
		{
			if( other.GetComponent<PieceController>().type > type)
			{
				geometry.renderer.enabled = true;
				geometry.collider.enabled = true;
			}
		}
	}


	public	void InitL(int _type, int _pieceNum, int _colour)
	{
		type = _type;
		pieceNum = _pieceNum;
		colour = _colour;
		
		saveDist = SceneController.dist[_type, _pieceNum];
		SceneController.pieceCount[_type, _pieceNum]++;

		if(type<3)
		{
			geometry.GetComponent<MeshFilter>().mesh = SceneController.piecesMesh[_type, _pieceNum];
			geometry.GetComponent<MeshCollider>().sharedMesh = SceneController.piecesMesh[_type, _pieceNum];
			geometry.renderer.material.color = SceneController.colours[colour];
		}
	}
	
	public	void InitTap(Vector3 n, int _type, int _pieceNum, int _colour)
	{
		GUIController.isSaved = false;
		
		// Assigning transform.up rotates the piece so that its local up matches the surface normal
		// n.
		transform.up = n;// align to surface
		
		type = _type;
		colour = _colour;
		pieceNum = _pieceNum;
		saveDist = SceneController.dist[_type, _pieceNum];
		SceneController.pieceCount[_type, _pieceNum]++;
		
		if(type<3)
		{
			geometry.GetComponent<MeshFilter>().mesh = SceneController.pieceMesh;
			geometry.GetComponent<MeshCollider>().sharedMesh = SceneController.pieceMesh;
			geometry.renderer.material.color = SceneController.colours[colour];
		}
	}
	
	public	void ChangeColor(int _colour)
	{
		colour = _colour;
		if(type<3)
		{
			geometry.renderer.material.color = SceneController.colours[colour];
		}
	}
	
}
