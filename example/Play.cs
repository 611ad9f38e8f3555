// The player's side: one typed command a line turned into fingers, keys and button presses, and
// one line of what the player would see.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public partial class Scene {
	public const string Commands = "commands: key K | joy Move|Altitude X Y | tap X Y | drag X Y DY | press NAME [ARG] | click NAME | wait N";

	/// <summary>
	/// Invariant culture reads "0.5" the same on any machine; non-numeric text throws
	/// FormatException, which Play turns into false.
	/// </summary>
	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	/// <summary>
	/// One frame per finger state, so the touch component sees each change; a tap needs a down
	/// frame and then an up frame.
	/// </summary>
	static void Finger(float x, float y, bool down) {
		EasyTouch.fingerPosition = new Vector2(x, y);
		EasyTouch.fingerDown = down;
		Host.Frame();
	}

	/// <summary>
	/// Plays one command and runs its frames; false when the line cannot be read.
	/// </summary>
	public bool Play(string line) {
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try {
			switch (w[0]) {
				case "key":
					// A number such as "999" parses to an undefined KeyCode, hence the check; an
					// unknown name throws ArgumentException.
					KeyCode key = Enum.Parse<KeyCode>(w[1]);
					if (!Enum.IsDefined(key))
						return false;
					Input.keysDown.Add(key);
					break;
				case "joy":
					(w[1] == "Move" ? move : w[1] == "Altitude" ? altitude : null).JoystickAxis = new Vector2(F(w[2]), F(w[3]));
					break;
				case "tap":
					Finger(F(w[1]), F(w[2]), true);
					Finger(F(w[1]), F(w[2]), false);
					return true;
				case "drag":
					// Moves from Y to Y+DY in quarter steps, down for four frames and up on the
					// fifth: drag 100 100 40 gives 100, 110, 120, 130, then 140 up.
					for (int i = 0; i < 5; i++)
						Finger(F(w[1]), F(w[2]) + F(w[3]) * i / 4f, i < 4);
					return true;
				case "press":
					// At most one argument, read as bool, then int, then float.
					object[] args = w.Skip(2).Take(1).Select(a => bool.TryParse(a, out bool b) ? b : int.TryParse(a, out int n) ? n : (object)F(a)).ToArray();
					// A snapshot, as a handler may add or destroy objects while the list is
					// walked.
					foreach (GameObject g in Host.objects.Where(g => g.activeInHierarchy).ToArray())
						g.SendMessage(w[1], args);
					break;
				case "click":
					GameObject.Find(w[1]).SendMessage("OnClick");
					break;
				case "wait":
					// N-1 frames here plus the one after the switch make N; wait 0 still runs one.
					for (int i = 1; i < int.Parse(w[1]); i++)
						Host.Frame();
					break;
				default:
					return false;
			}
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is NullReferenceException || e is ArgumentException) {
			return false;
		}
		Host.Frame();
		return true;
	}

	public string Status() {
		Vector3 p = mover.transform.position;
		return string.Format(CultureInfo.InvariantCulture, "pos ({0:F2}, {1:F2}, {2:F2}) fly {3} mode {4} touch {5} up [{6}] type {7} piece {8} colour {9} pieces {10} saved {11} white {12:F2} scroll {13:F2} music {14}{15}",
			p.x, p.y, p.z, Mover.onFly, SceneController.mode, sc.et.enabled, string.Join(" ", panels.Where(g => g.activeInHierarchy).Select(g => g.name)),
			SceneController.type, SceneController.pieceNum, SceneController.colour, GameObject.FindGameObjectsWithTag("N").Length + GameObject.FindGameObjectsWithTag("R").Length,
			GUIController.isSaved, mover.whiteScreen.alpha, scroll.transform.localPosition.y, music.GetComponent<AudioSource>().isPlaying, Application.requestedLevel == null ? "" : " level " + Application.requestedLevel).ToLowerInvariant();
	}
}
