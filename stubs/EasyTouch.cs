// Stand-in for the EasyTouch library: a joystick that raises its moves while held, and a touch
// component that turns the host's finger into touch and tap events, picking the object under it
// through the main camera. Not the library's code.
using UnityEngine;

public class MovingJoystick {
	public string joystickName;
	public EasyJoystick joystick;
}

public class Gesture {
	public GameObject pickObject;
	public Vector2 position, deltaPosition;
	public float deltaTime;
}

public class EasyJoystick : MonoBehaviour {
	public delegate void JoystickMoveHandler(MovingJoystick move);
	public static event JoystickMoveHandler On_JoystickMove;
	public static event JoystickMoveHandler On_JoystickMoveEnd;

	public Color areaColor, touchColor;
	// Where the thumb holds the joystick; the host sets it.
	public Vector2 JoystickAxis;
	bool moving;

	void Update() {
		MovingJoystick move = new MovingJoystick { joystickName = name, joystick = this };
		if (JoystickAxis.x != 0f || JoystickAxis.y != 0f) {
			moving = true;
			On_JoystickMove?.Invoke(move);
		} else if (moving) {
			moving = false;
			On_JoystickMoveEnd?.Invoke(move);
		}
	}
}

public class EasyTouch : MonoBehaviour {
	public delegate void TouchHandler(Gesture gesture);
	public static event TouchHandler On_TouchStart, On_TouchDown, On_TouchUp, On_SimpleTap;

	// The host's finger: down or not, and where on the screen.
	public static bool fingerDown;
	public static Vector2 fingerPosition;
	Gesture touch;
	Vector2 start;

	void Update() {
		if (touch == null && !fingerDown)
			return;
		if (touch == null) {
			RaycastHit hit;
			Camera cam = Camera.main;
			touch = new Gesture { position = fingerPosition, pickObject = cam != null && Physics.Raycast(cam.ScreenPointToRay(fingerPosition), out hit, 1000f, -1) ? hit.collider.gameObject : null };
			start = fingerPosition;
			On_TouchStart?.Invoke(touch);
			return;
		}
		touch.deltaPosition = fingerPosition - touch.position;
		touch.position = fingerPosition;
		touch.deltaTime = Time.deltaTime;
		if (fingerDown) {
			On_TouchDown?.Invoke(touch);
			return;
		}
		Gesture up = touch;
		touch = null;
		On_TouchUp?.Invoke(up);
		Vector2 moved = up.position - start;
		if (Mathf.Abs(moved.x) + Mathf.Abs(moved.y) < 10f)
			On_SimpleTap?.Invoke(up);
	}
}
