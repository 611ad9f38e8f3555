/*
 * Runs the building scene. Start fills static tables of piece meshes, prefabs, placement extents,
 * limits and counts from inspector arrays, and other components read those tables along with the
 * chosen type, piece number and colour. Menu, pause, photo and alert handlers switch touch input,
 * joystick, main GUI and a dimming overlay together. Save writes each block tagged "N" and then
 * each tagged "R" into PlayerPrefs as star-separated records under keys N0, N1, and so on, plus a
 * count. When the "load" pref is nonzero, Start runs Loading, which parses those records and
 * instantiates the blocks in batches while it grows a loading bar.
 */
using UnityEngine;
using System.Collections;

public class SceneController : MonoBehaviour {
	/// <summary>
	/// Sets the width of every per-type table, so each type row holds at most 20 slots and
	/// inspector arrays longer than 20 are only partly used.
	/// </summary>
	public const int maxPerType = 20;

	public delegate void FlyModeHandler(bool flag);
	/// <summary>
	/// The SwitchMode method raises this with the new flag and calls it directly, so at least one
	/// handler must be subscribed.
	/// </summary>
	public static event FlyModeHandler FlyMode;
	
	public AudioSource endLoading;

	public GameObject whiteScreen;
	public GameObject alphaScreen;
	public Color[] _colours;
	public GameObject mainGUI;
	public GameObject pauseMenu;
	public GameObject exitMenu;
	public GameObject colorMenu;
	public GameObject typeMenu;
	
	public Transform loadingBar;
	
	public GUIController guiC;
	public EasyTouch et;

	public GameObject gui;
	public GameObject joystic;
	public UIPanel ui;
	public Renderer saveScreen;
	public float _highestY;
	
	public AnimatedController ac;
		
	public static bool mode;
	public static bool putObj;
	public static bool isPause;
	public static float highestY;
	public static bool isPhoto;
	public static bool isSpecial;
	
	public Texture2D[] _guiT;
	
	public static Texture2D[] guiT;
	
	/// <summary>
	/// Selects the row in the per-type tables: rows 0 to 2 hold the low, mid and high meshes, row 3
	/// the special prefabs and row 4 the unique prefabs.
	/// </summary>
	public static int type;
	public static int pieceNum;
	
	public GameObject _piecePrefab;
	
	/// <summary>
	/// Each of these tables has 5 rows by maxPerType columns, indexed [type, pieceNum]; rows 3 and
	/// 4 pair with spcPrefabs at row type-3.
	/// </summary>
	public static int[,] pieceCount;
	/// <summary>
	/// Holds 0.5 on each axis for mesh rows; prefab rows get half the collider width and depth but
	/// the full height.
	/// </summary>
	public static Vector3[,] dist;
	
	public Mesh[] low;
	public Mesh[] mid;
	public Mesh[] high;
	public GameObject[] spc;
	public GameObject[] spcUnique;
	
	/// <summary>
	/// Mesh rows take blockLimit, row 3 takes spcLimit, and Start forces every row 4 entry to 1.
	/// </summary>
	public static int[,] pieceLimit;
	
	/// <summary>
	/// Start rebuilds these six arrays to the lengths of the mesh arrays, so any inspector values
	/// in them are overwritten.
	/// </summary>
	[HideInInspector]
	public Vector3[] lowDist;
	[HideInInspector]
	public Vector3[] midDist;
	[HideInInspector]
	public Vector3[] highDist;
	
	[HideInInspector]
	public int[] lowLimit;
	[HideInInspector]
	public int[] midLimit;
	[HideInInspector]
	public int[] highLimit;
	
	/// <summary>
	/// Must be at least as long as spc, because Start indexes both arrays with the same j.
	/// </summary>
	public int[] spcLimit;
	
	[HideInInspector]
	public int[] spcUniqueLimit;
	

	public int _blockLimit;
	public static int blockLimit;
	
	/// <summary>
	/// Start resets this to 0, Loading restores it from the "blockCount" pref, and Save writes it
	/// back.
	/// </summary>
	public static int blockCount;
	
	public static int colour;
	public static int uniqueLength;
	public static Color[] colours;

	public static Mesh[,] piecesMesh;
	public static GameObject[,] spcPrefabs;
	public static Mesh pieceMesh;
	public static Mesh[] randomMesh;
	public Mesh[] _RandomMesh;
	public static GameObject blockPrefab;
	
	public ButtonParameters bp;
	public ButtonParameters bpC;

	/// <summary>
	/// Splits a saved record into position, rotation, type, pieceNum and colour.
	/// </summary>
	private string[] fieldSeparator = new string[]{"*"};
	/// <summary>
	/// Splits Unity's "(x, y, z)" vector text into components; Loading then trims the parentheses.
	/// </summary>
	private string[] numberSeparator = new string[]{", "};

	GameObject[] blocks;
	GameObject newPiece;

	/// <summary>
	/// Subscribes only while enabled, so FinishSave runs each time a screenshot finishes saving.
	/// </summary>
	void OnEnable(){
		ScreenshotManager.ScreenshotFinishedSaving += FinishSave;
	}
	
	void OnDisable(){
		ScreenshotManager.ScreenshotFinishedSaving -= FinishSave;
	}

	void OnDestroy(){
		ScreenshotManager.ScreenshotFinishedSaving -= FinishSave;
	}	

	// Use this for initialization
	void Start () {
		blockCount = 0;
		isPhoto = false;
		putObj = true;
		highestY = _highestY;
		// Scales both overlay screens to the UI panel's width and height, rounded to whole
		// numbers.
		int w = Mathf.RoundToInt(ui.width);
		int h = Mathf.RoundToInt(ui.height);
		whiteScreen.transform.localScale = new Vector3(w, h, 1f);
		alphaScreen.transform.localScale = new Vector3(w, h, 1f);
		guiT = _guiT;
		colour = 0;
		colours = _colours;
		blockLimit = _blockLimit;
		blockPrefab = _piecePrefab;
		// Start recreates every static table here, discarding anything left in them from an
		// earlier scene.
		pieceCount = new int[5, maxPerType];
		piecesMesh = new Mesh[5, maxPerType];
		spcPrefabs = new GameObject[2, maxPerType];
		dist = new Vector3[5, maxPerType];
		pieceLimit = new int[5, maxPerType];
		randomMesh = _RandomMesh;
		
		lowDist = new Vector3[low.Length];
		midDist = new Vector3[mid.Length];
		highDist = new Vector3[high.Length];
		
		lowLimit = new int[low.Length];
		midLimit = new int[mid.Length];
		highLimit = new int[high.Length];
		spcUniqueLimit = new int[spcUnique.Length];
		
		uniqueLength = spcUnique.Length;
		
		// Fills each row only up to the length of its source array, so the later slots stay null
		// or zero.
		for(int i = 0; i < 5; i++){
			for(int j = 0; j < pieceCount.GetLength(1); j++){
				switch(i){
					case 0:
						if(j < low.Length){
							piecesMesh[i, j] = low[j];
							lowDist[j] = new Vector3(0.5f,0.5f,0.5f);
							dist[i, j] = lowDist[j];
							lowLimit[j] = blockLimit;
							pieceLimit[i, j] = lowLimit[j];
							pieceCount[0, j] = 0;
						}
						break;
					case 1:
						if(j < mid.Length){
							piecesMesh[i, j] = mid[j];
							midDist[j] = new Vector3(0.5f,0.5f,0.5f);
							dist[i, j] = midDist[j];
							midLimit[j] = blockLimit;
							pieceLimit[i, j] = midLimit[j];
							pieceCount[1, j] = 0;
						}
						break;
					case 2:
						if(j < high.Length){
							piecesMesh[i, j] = high[j];
							highDist[j] = new Vector3(0.5f,0.5f,0.5f);
							dist[i, j] = highDist[j];
							highLimit[j] = blockLimit;
							pieceLimit[i, j] = highLimit[j];
							pieceCount[2, j] = 0;
						}
						break;
					case 3:
						if(j < spc.Length){
							//dist, pieceCount, limit
							spcPrefabs[i-3, j] = spc[j];
							// Creates a throwaway instance only to read its collider bounds and
							// destroys it at once; for example, bounds of 2x1x4 give a dist of (1,
							// 1, 2).
							GameObject tmp = Instantiate(spc[j]) as GameObject;
							dist[i, j] = new Vector3(tmp.collider.bounds.size.x/2, tmp.collider.bounds.size.y, tmp.collider.bounds.size.z/2);
							DestroyImmediate(tmp);
							pieceLimit[i, j] = spcLimit[j];
							pieceCount[3, j] = 0;
						}
						break;
					case 4:
						if(j < spcUnique.Length){
							spcPrefabs[i-3, j] = spcUnique[j];
							GameObject tmp = Instantiate(spcUnique[j]) as GameObject;
							dist[i, j] = new Vector3(tmp.collider.bounds.size.x/2, tmp.collider.bounds.size.y, tmp.collider.bounds.size.z/2);
							DestroyImmediate(tmp);
							pieceLimit[i, j] = spcUniqueLimit[j];
							// Overwrites the value just read from spcUniqueLimit, so each unique
							// piece has a limit of one.
							pieceLimit[4, j] = 1;
							pieceCount[4, j] = 0;
						}
						break;
				}
			}
		}

		//Piece Mesh
		pieceMesh = piecesMesh[1,0];
		// Starts on the mid row's first piece, matching the pieceMesh chosen above.
		type = 1;
		pieceNum = 0;
		mode = false;
		alphaScreen.renderer.enabled = false;
		// A nonzero "load" pref restores a saved build, and input and GUI stay off behind the
		// white screen until Loading ends.
		if(PlayerPrefs.GetInt("load", 0) == 0){
			whiteScreen.renderer.enabled = false;
			et.enabled = true;
			joystic.SetActive(true);
			mainGUI.SetActive(true);
			GetComponent<GUIController>().loadingScreen.gameObject.SetActive(false);
		}else{
			whiteScreen.renderer.enabled = true;
			et.enabled = false;
			joystic.SetActive(false);
			mainGUI.SetActive(false);
			GetComponent<GUIController>().loadingScreen.gameObject.SetActive(true);
			StartCoroutine(Loading());
		}
		
		// Marks the scene as saved at start, so Salir leaves at once until the flag is cleared.
		GUIController.isSaved = true;
	}
	
	// Update is called once per frame
	void Update () {
		// V wipes every PlayerPrefs key, including the saved build.
		if(Input.GetKeyDown(KeyCode.V))
			PlayerPrefs.DeleteAll();
		
		// The T, Y and U keys pick colours 0, 1 and 2.
		if(Input.GetKeyDown(KeyCode.T))
			colour = 0;

		if(Input.GetKeyDown(KeyCode.Y))
			colour = 1;

		if(Input.GetKeyDown(KeyCode.U))
			colour = 2;

		if(Input.GetKeyDown(KeyCode.A)){
			pieceMesh = piecesMesh[0, 0];
			isSpecial = false;
			type = 0;
			pieceNum = 0;
		}
		if(Input.GetKeyDown(KeyCode.S)){
			pieceMesh = piecesMesh[1, 0];
			isSpecial = false;
			type = 1;
			pieceNum = 0;
		}
		if(Input.GetKeyDown(KeyCode.F)){
			// Rows 3 and 4 are the special and unique rows.
			pieceMesh = piecesMesh[3, 0];
			// Start never fills rows 3 and 4 of piecesMesh, so pieceMesh is null after this key
			// and after G.
			isSpecial = true;
			type = 3;
			pieceNum = 0;
		}
		if(Input.GetKeyDown(KeyCode.G)){
			pieceMesh = piecesMesh[4, 0];
			isSpecial = true;
			type = 4;
			pieceNum = 0;
		}
	}

	/// <summary>
	/// Runs after the screenshot is saved and restores the gui hidden by TakePhoto, but leaves the
	/// main GUI off and the overlay on while the save notice shows.
	/// </summary>
	void FinishSave(){
		audio.Play();
		isPhoto = false;
		guiC.ShowSave();
		gui.SetActive(true);
		mainGUI.SetActive(false);
		alphaScreen.renderer.enabled = true;
	}
	
	/// <summary>
	/// Changes only type and pieceNum; unlike SetPieceButton, it leaves pieceMesh and the
	/// highlighted button unchanged.
	/// </summary>
	public void ChoosePieceButton(int _type, int _pieceNum){
		type = _type;
		pieceNum = _pieceNum;
	}
	
	public void DestroyMode(){
		putObj = !putObj;
	}

	/// <summary>
	/// Each menu opener turns off touch input, joystick and main GUI and shows the overlay, and its
	/// Back method reverses exactly those steps.
	/// </summary>
	public void ColorMenu(){
		mainGUI.SetActive(false);
		joystic.SetActive(false);
		colorMenu.SetActive(true);
		et.enabled = false;
		alphaScreen.renderer.enabled = true;
	}

	public void BackColorMenu(){
		mainGUI.SetActive(true);
		joystic.SetActive(true);
		colorMenu.SetActive(false);
		et.enabled = true;
		alphaScreen.renderer.enabled = false;
	}
	
	/// <summary>
	/// Resets the previous colour button before it stores and marks the new one, so bpC must
	/// already hold a button on the first call.
	/// </summary>
	public void SetColourButton(int col, ButtonParameters _bp){
		colour = col;
		bpC.ResetAlpha();
		bpC = _bp;
		bpC.isSelected = true;
	}
	
	/// <summary>
	/// Truncates the float arguments from the UI, so 2.0 becomes 2. A row 3 choice updates the
	/// number bar; any other row updates the selector.
	/// </summary>
	public void SetPieceButton(float _type, float _pieceNum, ButtonParameters _bp){
		type = (int)_type;
		pieceNum = (int)_pieceNum;
		pieceMesh = piecesMesh[type, pieceNum];
		bp.ResetAlpha();
		bp = _bp;
		bp.isSelected = true;
		if(type == 3)
			guiC.SetNumBar(type, pieceNum);
		else
			guiC.ChangeSelector();
	}
	
	public void TypeMenu(){
		mainGUI.SetActive(false);
		joystic.SetActive(false);
		typeMenu.SetActive(true);
		et.enabled = false;
		alphaScreen.renderer.enabled = true;
	}
	
	public void BackTypeMenu(){
		mainGUI.SetActive(true);
		joystic.SetActive(true);
		typeMenu.SetActive(false);
		et.enabled = true;
		alphaScreen.renderer.enabled = false;
	}
	
	public void SwitchMode(){
		mode = !mode;
		FlyMode(mode);
	}
	
	/// <summary>
	/// Hides input and GUI before the capture starts, and FinishSave restores the gui once the save
	/// event fires.
	/// </summary>
	public void TakePhoto(){
		isPhoto = true;
		et.enabled = false;
		gui.SetActive(false);
		joystic.SetActive(false);
		StartCoroutine(ScreenshotManager.Save("Mi Foto", "Transforma Ixviro", true));
	}
	
	/// <summary>
	/// Each call flips the pause flag, and a timeScale of 0 also stalls WaitForSeconds. The other
	/// controls follow the new flag, and the exit menu always closes.
	/// </summary>
	public void Pause(){
		isPause = !isPause;
		Time.timeScale = isPause?0:1;
		et.enabled = !isPause;
		joystic.SetActive(!isPause);
		mainGUI.SetActive(!isPause);
		exitMenu.SetActive(false);
		pauseMenu.SetActive(isPause);
		alphaScreen.renderer.enabled = isPause;
	}
	
	/// <summary>
	/// With unsaved changes it swaps the pause menu for the exit menu. Otherwise it resets
	/// timeScale, which a level load does not change, before going to MainMenu.
	/// </summary>
	public void Salir(){
		if(!GUIController.isSaved){
			pauseMenu.SetActive(false);
			exitMenu.SetActive(true);
		}else{
			Time.timeScale = 1.0f;
			isPause = false;
			Application.LoadLevel("MainMenu");
		}
	}	
	
	public void Exit(){
		Time.timeScale = 1.0f;
		isPause = false;
		Application.LoadLevel("MainMenu");
	}
	
	/// <summary>
	/// Returns true only when every unique piece has reached its limit, which Start sets to 1.
	/// Because isBuilt is always true, the &amp;= leaves allBuilt unchanged, and with uniqueLength
	/// 0 the result is true.
	/// </summary>
	public static bool AreAllSpecialsBuilt(){
		bool isBuilt = true;
		bool allBuilt = true;
		for(int i = 0; i < uniqueLength; i++){
			if(pieceCount[4, i] >= pieceLimit[4, i])
				allBuilt &= isBuilt;
			else
				allBuilt = false;
		}
		return allBuilt;
	}
	
	public void Alert(){
		et.enabled = false;
		joystic.SetActive(false);
		mainGUI.SetActive(false);
		alphaScreen.renderer.enabled = true;
	}
	
	public void ExitAlertButton(){
		et.enabled = true;
		joystic.SetActive(true);
		mainGUI.SetActive(true);
		alphaScreen.renderer.enabled = false;
	}
	 
	public void Save(bool isExit){
		StartCoroutine(GetComponent<GUIController>().Saving(isExit));
		
		if(ac.allSpecials)
			PlayerPrefs.SetInt("allSpecials", 1);
		else
			PlayerPrefs.SetInt("allSpecials", 0);

		// Stores firstTime inverted, writing 0 when ac.firstTime is true.
		if(ac.firstTime)
			PlayerPrefs.SetInt("firstTime", 0);
		else
			PlayerPrefs.SetInt("firstTime", 1);
		
		et.enabled = false;
		joystic.SetActive(false);
		mainGUI.SetActive(false);
		
		// "N" blocks take keys from N0 upward and "R" blocks continue from num, so 3 "N" and 2 "R"
		// blocks give keys N0 to N4 and a count of 5.
		blocks = GameObject.FindGameObjectsWithTag("N");
		int num = blocks.Length;
		
		if(blocks.Length > 0){
			for(int i = 0; i < blocks.Length; i++){
				var pc = blocks[i].GetComponent<PieceController>();
				// Record layout read by Loading: position*rotation*type*pieceNum*colour, the
				// vectors in Unity's "(x, y, z)" text form with every digit ("R"), not one decimal.
				var record = blocks[i].transform.position.ToString("R")+"*"+blocks[i].transform.rotation.ToString("R") + "*" + pc.type.ToString() + "*" + pc.pieceNum.ToString()+ "*" + pc.colour.ToString();
				PlayerPrefs.SetString("N"+i.ToString(), record);
			}
		}
		
		blocks = null;
		blocks = GameObject.FindGameObjectsWithTag("R");
		
		if(blocks.Length > 0){
			for(int i = 0; i < blocks.Length; i++){
				var pc = blocks[i].GetComponent<PieceController>();
				var record = blocks[i].transform.position.ToString("R")+"*"+blocks[i].transform.rotation.ToString("R") + "*" + pc.type.ToString() + "*" + pc.pieceNum.ToString()+ "*" + pc.colour.ToString();
				PlayerPrefs.SetString("N"+(num+i).ToString(), record);
			}
		}
		num += blocks.Length;
		
		// Keys past this count from a larger earlier save remain in PlayerPrefs, but Loading reads
		// only up to the count.
		PlayerPrefs.SetInt("N", num);
		PlayerPrefs.SetInt("blockCount", blockCount);
	}
	
	/// <summary>
	/// Restores the blocks in batches of 200. For example, 450 records give step 2 and rest 50, so
	/// the batches hold 200, 200 and 50. The bar starts at 0.01 and grows by 1/num per record, and
	/// with num 0 no record is read.
	/// </summary>
	IEnumerator Loading(){
		Vector3 newScale = loadingBar.localScale;
		newScale.x = 0.01f;
		blockCount = PlayerPrefs.GetInt("blockCount");
		yield return new WaitForSeconds(2f);
		
		int num = PlayerPrefs.GetInt("N");
		int interval = 200;
		int step = num/interval;
		
		float inc = 1.0f/num;
		int rest = num % interval;
		
		int b = 0;
		
		for(int j = 0; j < step+1; j++){
			if(j < step)
				b = interval;
			else
				b = rest;
			
			for(int i = 0; i < b; i++){
				newScale.x += inc;

				// The key index i+interval*j runs through 0 to num-1 in order.
				string record = PlayerPrefs.GetString("N"+(i+interval*j).ToString());
				string[] fields = record.Split(fieldSeparator, System.StringSplitOptions.None);

				//TRANSFORM 
				string[] numbers = fields[0].Split(numberSeparator, System.StringSplitOptions.None);
				// Drops "(" from the first component and ")" from the last, so "(1.5, 2, 3)"
				// yields 1.5, 2 and 3.
				numbers[0] = numbers[0].Substring(1, numbers[0].Length - 1);
				numbers[numbers.Length - 1] = numbers[numbers.Length - 1].Substring(0, numbers[numbers.Length - 1].Length - 1);	
				Vector3 pos;
				pos.x = float.Parse(numbers[0]);
				pos.y = float.Parse(numbers[1]);
				pos.z = float.Parse(numbers[2]);
				
				numbers = fields[1].Split(numberSeparator, System.StringSplitOptions.None);
				numbers[0] = numbers[0].Substring(1, numbers[0].Length - 1);
				numbers[numbers.Length - 1] = numbers[numbers.Length - 1].Substring(0, numbers[numbers.Length - 1].Length - 1);
				Quaternion rot;
				rot.x = float.Parse(numbers[0]);
				rot.y = float.Parse(numbers[1]);
				rot.z = float.Parse(numbers[2]);
				rot.w = float.Parse(numbers[3]);

				//type, pieceNum, colour
				int t = int.Parse(fields[2]);
				int p = int.Parse(fields[3]);
				int c = int.Parse(fields[4]);
				
				loadingBar.localScale = newScale;

				// Types 0 to 2 share the block prefab, while types 3 and 4 use the stored prefab
				// at row t-3.
				if(t < 3){
					newPiece = Instantiate(blockPrefab, pos, rot) as GameObject;
	
					newPiece.GetComponent<PieceController>().InitL(t, p, c);
				}else{
					newPiece = Instantiate(spcPrefabs[t-3, p], pos, rot) as GameObject;
					newPiece.GetComponent<PieceController>().InitL(t, p, c);
				}
	
				// Only the last, partial batch yields after each record; full batches yield once,
				// at their end.
				if(b < interval)
					yield return null;
			}
			yield return null;
		}

		//when loaded
		endLoading.Play();
		// Mirrors the load == 0 branch of Start and hands control back to the player.
		whiteScreen.renderer.enabled = false;
		et.enabled = true;
		joystic.SetActive(true);
		mainGUI.SetActive(true);
		GetComponent<GUIController>().loadingScreen.gameObject.SetActive(false);
	}
}
