/*
 * Answers the scene's fly-mode event by showing or hiding edit controls, or by making the joystick
 * area and touch colours opaque white or nearly transparent.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SwitchMode : MonoBehaviour{
	public bool isEasyTouch;
	public float leftOffset;
	public Color a;
	public GameObject editMenu;
	public GameObject animButton;
	public GameObject senitButton;
	public GameObject actionButton;
	
	EasyJoystick ej;
	
	bool mode;
	
	void OnEnable(){
		SceneController.FlyMode += SwitchAlpha;
	}
	
	void OnDisable(){
		SceneController.FlyMode -= SwitchAlpha;
	}
	
	void OnDestroy(){
		SceneController.FlyMode -= SwitchAlpha;
	}
	
	void Start () {
		a = Color.white;
		// An alpha of 0.01 keeps the joystick almost invisible outside fly mode.
		a.a = 0.01f;
		if(!isEasyTouch){
			editMenu.SetActive(false);
			senitButton.SetActive(false);
		}else{
			ej = GetComponent<EasyJoystick>();
			ej.areaColor = a;
			ej.touchColor = a;
		}
	}
	
	void SwitchAlpha(bool _mode){
		mode = _mode;
		if(!isEasyTouch){
			editMenu.SetActive(mode);
			senitButton.SetActive(mode);
			// Turning fly mode on hides the action button, and turning it off does not show it
			// again.
			if(_mode)
				actionButton.SetActive(false);
		}else{
			if(mode){
				ej.areaColor = Color.white;
				ej.touchColor = Color.white;
			}else{
				ej.areaColor = a;
				ej.touchColor = a;
			}
		}
	}

}
