// Stand-in for the NGUI widgets that the scripts use: they keep what the game sets. Not NGUI's code.
using UnityEngine;

public class UITexture : MonoBehaviour {
	public float alpha = 1f;
	public Texture2D mainTexture;
}

public class UILabel : MonoBehaviour {
	public string text;
}

public class UIPanel : MonoBehaviour {
	public float width, height;
}
