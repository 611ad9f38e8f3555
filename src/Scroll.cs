using UnityEngine;

/// <summary>
/// Drags an object vertically by touch and flings it with an impulse on release, snapping it back
/// inside two limit points when not held.
/// </summary>
public class Scroll : MonoBehaviour {
	public Transform topLimit;
	public Transform bottomLimit;
	
	bool isDragging;
	
	void OnEnable(){
		EasyTouch.On_TouchStart += OnTouchStart; //received touch signal
		EasyTouch.On_TouchDown += OnTouch; //holding touch signal
		EasyTouch.On_TouchUp += OnTouchEnd; //released touch signal
	}
	
	void OnDisable(){
		EasyTouch.On_TouchStart -= OnTouchStart; //received touch signal
		EasyTouch.On_TouchDown -= OnTouch; //holding touch signal
		EasyTouch.On_TouchUp -= OnTouchEnd; //released touch signal
		rigidbody.velocity = Vector3.zero;
	}
	
	void OnDestroy(){
		//if event subscribed to an object that no longer exists
		EasyTouch.On_TouchStart -= OnTouchStart;
		EasyTouch.On_TouchDown -= OnTouch;
		EasyTouch.On_TouchUp -= OnTouchEnd;
	}
	
	void OnTouchStart(Gesture gesture){
		if(gesture.pickObject == gameObject){
			isDragging = true;
			//stand still
			rigidbody.velocity = Vector3.zero;
		}
	}
	
	void OnTouch(Gesture gesture){
		if(gesture.pickObject == gameObject){
			// Screen drag is scaled by 0.005 into world units and inverted on y.
			transform.Translate(0f, -gesture.deltaPosition.y * 0.005f, 0f);
		}	
	}

	void OnTouchEnd(Gesture gesture){
		if(gesture.pickObject == gameObject){
			isDragging = false;
			// Velocity is drag distance over time, inverted on y as the drag is; a zero deltaTime would give an infinite force.
			rigidbody.AddForce(new Vector3(0f, -gesture.deltaPosition.y/gesture.deltaTime * 0.005f, 0f), ForceMode.Impulse);
		}
	}
	
	// Use this for initialization
	void Start () {
		isDragging = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(!isDragging){
			// Here the top limit sits lower in y than the bottom limit, so the valid range is
			// topLimit.y to bottomLimit.y; snapping sets the whole position, x and z included.
			if(transform.position.y < topLimit.position.y){
				rigidbody.velocity = Vector3.zero;
				transform.position = topLimit.position;
			}
			if(transform.position.y > bottomLimit.position.y){
				rigidbody.velocity = Vector3.zero;
				transform.position = bottomLimit.position;
			}
		}
	}
}
