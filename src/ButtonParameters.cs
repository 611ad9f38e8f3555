using UnityEngine;

/// <summary>
/// A colour or piece button: its click hands its parameters to SceneController, and its texture's
/// alpha shows whether it is the one selected.
/// </summary>
public class ButtonParameters : MonoBehaviour {
	public bool isColour;
	public int colour;
	public float type;
	public float pieceNum;
	public SceneController sc;

	bool selected;

	public bool isSelected{
		get{ return selected; }
		set{
			selected = value;
			GetComponent<UITexture>().alpha = selected?1f:0.5f;
		}
	}

	public void ResetAlpha(){
		isSelected = false;
	}

	void OnClick(){
		if(isColour)
			sc.SetColourButton(colour, this);
		else
			sc.SetPieceButton(type, pieceNum, this);
	}
}
