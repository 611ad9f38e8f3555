using UnityEngine;

/// <summary>
/// Keeps the flags that SceneController saves: whether every unique building stands, and whether
/// this is the first visit.
/// </summary>
public class AnimatedController : MonoBehaviour {
	public bool allSpecials;
	public bool firstTime;

	void Start(){
		// Save writes 0 for a first visit.
		firstTime = PlayerPrefs.GetInt("firstTime", 0) == 0;
	}

	void Update(){
		allSpecials = SceneController.AreAllSpecialsBuilt();
	}
}
