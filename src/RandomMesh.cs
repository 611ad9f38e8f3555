/*
 * Picks a random index in [i, i+s), with the upper end exclusive, and gives that mesh to both the
 * filter and the collider at start.
 */
using UnityEngine;

public class RandomMesh : MonoBehaviour 
{
	public	int	i;
	public	int	s;
	private	int		r;
	
	void Start () 
	{
		r = Random.Range(i, i+s);
		GetComponent<MeshFilter>().mesh = SceneController.randomMesh[r];
		GetComponent<MeshCollider>().sharedMesh = SceneController.randomMesh[r];
	}
	
	void Update () 
	{
	
	}
}
