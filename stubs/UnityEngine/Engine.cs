// Stand-in for the rest of the Unity engine that the scripts call: time, input, saved preferences,
// levels, layers, renderers, meshes, sound, the camera and the animator. No renderer and no sound
// device: they keep the state that the game sets and reads. Not the engine's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public class HideInInspector : Attribute { }
	public class SerializeField : Attribute { }
	public class ExecuteInEditMode : Attribute { }
	public class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) { }
	}

	public static class Time {
		// One frame of the host lasts frameTime seconds; deltaTime and time follow timeScale.
		public static float frameTime = 1f / 30f;
		public static float time, deltaTime, timeScale = 1f;
		public static float smoothDeltaTime => deltaTime;
	}

	public static class Debug {
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void DrawRay(Vector3 start, Vector3 dir) { }
	}

	public static class LayerMask {
		// The layer table, set by the scene.
		public static string[] layers = new string[32];
		public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);
	}

	public enum KeyCode { A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

	public static class Input {
		// The keys the host presses for this frame.
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
	}

	public static class Application {
		public static string persistentDataPath = Path.Combine(Environment.CurrentDirectory, "userdata");
		// The level asked for last; loading it is the host's business.
		public static string requestedLevel;
		public static void LoadLevel(string name) => requestedLevel = name;
	}

	/// <summary>
	/// Kept in a file under Application.persistentDataPath, so a later start reads what an earlier
	/// one saved.
	/// </summary>
	public static class PlayerPrefs {
		static string loadedFrom;
		static Dictionary<string, string> prefs;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
		static Dictionary<string, string> Prefs() {
			if (loadedFrom != FilePath) {
				loadedFrom = FilePath;
				prefs = File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
			}
			return prefs;
		}
		static void Set(string key, string value) {
			Prefs()[key] = value;
			Write();
		}
		static void Write() {
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "\t" + p.Value));
		}
		public static int GetInt(string key, int defaultValue = 0) => Prefs().TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;
		public static void SetInt(string key, int value) => Set(key, value.ToString());
		public static string GetString(string key) => Prefs().TryGetValue(key, out string v) ? v : "";
		public static void SetString(string key, string value) => Set(key, value);
		public static void DeleteAll() {
			Prefs().Clear();
			Write();
		}
	}

	public class Material : Object {
		public Color color = Color.white;
		public int renderQueue = 2000;
		internal Material Copy() => (Material)MemberwiseClone();
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material[] materials = { new Material() };
		public Material material { get => materials[0]; set => materials[0] = value; }
	}

	public class Mesh : Object {
		public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
	}

	public class MeshFilter : Component {
		public Mesh mesh;
	}

	public class Texture2D : Object { }

	public class AudioClip : Object {
		public float length;
		public bool isReadyToPlay = true;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip, lastShot;
		public float pitch = 1f, time;
		public bool isPlaying { get; private set; }
		public void Play() {
			isPlaying = clip != null;
			time = 0f;
		}
		public void Stop() => isPlaying = false;
		public void PlayOneShot(AudioClip shot) => lastShot = shot;
		void Update() {
			if (isPlaying && (time += Time.deltaTime) >= clip.length)
				isPlaying = false;
		}
	}

	/// <summary>
	/// Reads a file:// address at once; its clip lasts as long as the file would as 16-bit stereo
	/// sound at 44.1 kHz.
	/// </summary>
	public class WWW {
		readonly string url;
		public WWW(string url) { this.url = url; }
		public AudioClip GetAudioClip(bool threeD, bool stream) {
			string path = url.Substring("file://".Length);
			return new AudioClip { name = Path.GetFileName(path), length = new FileInfo(path).Length / 176400f };
		}
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public float pixelWidth = 800f, pixelHeight = 480f;
		public static Camera main => Host.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
		public Ray ScreenPointToRay(Vector3 position) {
			float t = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
			Vector3 d = new Vector3((position.x / pixelWidth * 2f - 1f) * t * pixelWidth / pixelHeight, (position.y / pixelHeight * 2f - 1f) * t, 1f);
			return new Ray(transform.position, transform.rotation * d);
		}
	}

	public class Animator : Behaviour {
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void SetBool(string name, bool value) => bools[name] = value;
		public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
	}

	public class WaitForSeconds {
		public readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
