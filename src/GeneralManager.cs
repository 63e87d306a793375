/*
 * Keeps progress that has to outlive scene changes: the stage list, the unlocked powerup pool, the
 * chosen helicopter, camera sizing and continue state. Start measures the screen, loads saved
 * lists from PlayerPrefs and repairs the stage flags. Stage and pool changes are written back
 * through Save, while the current stage index lives directly in the StageIndex PlayerPrefs key.
 * During play, GameStart shuffles the pool that GetNextPowerup then cycles through, and
 * CheckPowerupUnlocks adds powerups as cumulative waves pass. GameOver announces this round's
 * unlocks before handing control back to GameManager, and Continue and Retry destroy the
 * GameManager object and reload a scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class GeneralManager : MonoBehaviour {
	//koko ohjelman ajan eläväksi jäävä olio
	public static GeneralManager Instance = null;

	/// <summary>
	/// Inspector-editable entry pairing a powerup name with its icon and sound; the name lookups
	/// below compare powerupName exactly, so these names must equal the strings used in the pool.
	/// </summary>
	[System.Serializable]
	public class PowerupList {
		public string	powerupName;
		public Sprite	powerupIcon;
		public AudioClip  powerupAudio;
	}
	/// <summary>
	/// Lookup table for names, icons and audio; integer ids are positions in this array.
	/// </summary>
	public PowerupList[] powerupData;

	/// <summary>
	/// Starts at Bootup; CancelButton and ChangeMenu both branch on this value.
	/// </summary>
	public MenuPhase menuPhase = MenuPhase.Bootup;

	/// <summary>
	/// Rebuilt by CreateStages and replaced by Load when a save exists; a stage's position in the
	/// list is the index stored under StageIndex.
	/// </summary>
	public List<StageData>   stageList   = new List<StageData>();
	/// <summary>
	/// Powerups unlocked so far, saved under HeliSaves; GameStart shuffles it in place and
	/// GetNextPowerup walks it in that order.
	/// </summary>
	public List<PowerupData> powerupPool = new List<PowerupData>();

	private bool   portraitMode           = false;
	/// <summary>
	/// Camera size in use; origOrtho keeps the base value so PortraitMode and LandscapeMode can
	/// recompute from it.
	/// </summary>
	private float  ortho                  = 80f;
	private float  origOrtho              = 80f;
	/// <summary>
	/// Long side divided by short side, so it is at least 1; Start overwrites this default.
	/// </summary>
	private float  aspectRatio            = 1.778f;
	/// <summary>
	/// Browse order for helicopter selection; chosenHeli indexes this array and the key found there
	/// is then looked up in kopterit.
	/// </summary>
	private string[] kopteriAvaimet       = new string[]{"KORSO", "JET"};
	public  Dictionary<string, Vehicle> kopterit;
	private int    chosenHeli             = 0;

	/// <summary>
	/// Position of the last item handed out by GetNextPowerup.
	/// </summary>
	private int    currentPowerupIndex    = 0;

	/// <summary>
	/// Names unlocked during this round, read by Ilmoittelut at game over and cleared by GameStart.
	/// </summary>
	private List<string> thisRoundUnlocks = new List<string>();

	/// <summary>
	/// Raised by Continue so that the next ChangeMenu to Game restores continueWave and
	/// totalWaveCount; lowered only through ContinueDone.
	/// </summary>
	private bool continueInProgress      = false;
	private int  continuesUsed           = 0;
	/// <summary>
	/// BrowseStartWave keeps this within 1 to 30; SetStartWave stores any value as given.
	/// </summary>
	private int  startWave               = 1;
	private int  continueWave            = 1;
	private int  totalWaveCount          = 10;

	public Sprite dashIcon;

	public void Awake() {
		if (Instance == null) {//koko ajan elävä singleton
			Instance = this;
		} else if (Instance != this) {
			Debug.Log("<color=#ff8800>Removing extra GeneralManager</color>");
			Destroy(gameObject);
		}

		// The defaults are built here, before Start runs Load, so saved data replaces them and not
		// the other way round.
		CreateStages();
		CreateVehicles();

		// Keeps the object through scene loads, so progress and continue state survive the reloads
		// done by Retry and Continue.
		DontDestroyOnLoad(gameObject);
	}

	public void ChangeMenu(MenuPhase to) {
		menuPhase = to;
		Debug.Log("<color=#ff6600>Menu navigated to:</color> " + to.ToString());

		// Only the Game phase has a side effect here.
		switch (menuPhase) {
		case MenuPhase.Game:
			if (continueInProgress) {
				// Continue stored these values before reloading the scene; GameManager.Instance
				// has to exist when the phase becomes Game with a continue pending.
				GameManager.Instance.RestorePreviousWaveProgress(continueWave, totalWaveCount);
			}
			break;
		}
	}

	/// <summary>
	/// Polled every frame from Update; what the Cancel button does depends on menuPhase. Game and
	/// Paused both call PauseToggle, so the same button pauses and resumes.
	/// </summary>
	private void CancelButton() {
		if (Input.GetButtonDown("Cancel")) {
			switch (menuPhase) {
			case MenuPhase.Options:
				Debug.Log("cancel was pressed to go back from Options");
				break;
			case MenuPhase.Vehicle:
				Debug.Log("cancel was pressed to go back from Vehicle Select");
				break;
			case MenuPhase.Stage:
				Debug.Log("cancel was pressed to go back from Stage Select");
				// Leaving stage select goes back to the title scene.
				MySceneLoader.LoadLevel("title");
				break;
			case MenuPhase.Game:
				if (GameManager.Instance != null) {
					GameManager.Instance.PauseToggle();
				}
				Debug.Log("cancel was pressed to Pause");
				break;
			case MenuPhase.Paused:
				if (GameManager.Instance != null) {
					GameManager.Instance.PauseToggle();
				}
				Debug.Log("cancel was pressed to Resume");
				break;
			case MenuPhase.Title:
				Debug.Log("cancel was pressed to QUIT");
				// Cancel on the title screen loads the scene named exit.
				MySceneLoader.LoadLevel("exit");
				break;
			default:
				Debug.Log("cancel was pressed with no consequenses");
				break;
			}
		}
	}

	/// <summary>
	/// Names come out in powerupData order, so index i matches getPowerupName(i).
	/// </summary>
	public string[] getPowerupList() {
		string[] list = new string[powerupData.Length];
		for (int i = 0; i < powerupData.Length; i++) {
			list[i] = powerupData[i].powerupName;
		}
		return list;
	}

	/// <summary>
	/// Out-of-range ids, negatives included, give "?" instead of throwing.
	/// </summary>
	public string getPowerupName(int id) {
		if (id >= 0 && id < powerupData.Length) {
			return powerupData[id].powerupName;
		} else {
			return "?";
		}
	}

	/// <summary>
	/// Linear search that returns the first entry whose name matches exactly, or null when none
	/// does; getPowerupIcon by name works the same way.
	/// </summary>
	public AudioClip getPowerupAudio(string nameTag) {
		foreach (PowerupList tmpP in powerupData) {
			if (tmpP.powerupName == nameTag) {
				return tmpP.powerupAudio;
			}
		}
		return null;
	}

	public Sprite getPowerupIcon(string nameTag) {
		foreach (PowerupList tmpP in powerupData) {
			if (tmpP.powerupName == nameTag) {
				return tmpP.powerupIcon;
			}
		}
		return null;
	}

	public Sprite getDashIcon() {
		return dashIcon;
	}

	// HUD-powerup:
	public Sprite getPowerupIcon(int id) {
		// Bounds-checked like getPowerupName; out-of-range ids give null.
		if (id >= 0 && id < powerupData.Length) {
			return powerupData[id].powerupIcon;
		} else {
			return null;
		}
	}

	void Start() {
		// Caps rendering at 60 frames per second.
		Application.targetFrameRate = 60;
		float screenW = Screen.width;
		float screenH = Screen.height;
		// Dividing the larger side by the smaller keeps the ratio at least 1 in either
		// orientation: 1080x1920 and 1920x1080 both give about 1.778.
		if (screenH > screenW) {
			aspectRatio = screenH / screenW;
		} else {
			aspectRatio = screenW / screenH;
		}

		// Must come after the aspect calculation because it scales ortho by aspectRatio; with
		// 1.778 the camera size becomes 80 * 1.778, about 142.
		PortraitMode();
		// Load replaces the Awake defaults, and ValidateStages then repairs the loaded flags,
		// saving only if it changed something.
		Load();
		ValidateStages();
	}

	/// <summary>
	/// Called when a round begins: reshuffles the pool, restarts the GetNextPowerup cycle and
	/// empties the per-round unlock list.
	/// </summary>
	public void GameStart() {
		ShufflePowerupList();
		currentPowerupIndex    = 0;
		thisRoundUnlocks = new List<string>();
	}

	/// <summary>
	/// The announcement coroutine, which ends by calling GameManager.GameOverInfo, starts only when
	/// ObjectPooler.current exists.
	/// </summary>
	public void GameOver() {
		if (ObjectPooler.current != null) {
			StartCoroutine(Ilmoittelut());
		}
	}

	IEnumerator Ilmoittelut() {
		// Walks a copy, so unlocks added to thisRoundUnlocks while the coroutine waits do not
		// change the list being iterated.
		List<string> copyList = new List<string>(thisRoundUnlocks);
		if (copyList != null && copyList.Count > 0) {
			foreach (string tmpString in copyList) {
				// Each unlock shows for 2 s and is then cleared by a blank message; with both
				// waits one unlock takes 2.5 s, so three take 7.5 s before GameOverInfo.
				ObjectPooler.current.Write("\"" + tmpString + "\"\nUNLOCKED!", getPowerupIcon(tmpString), 2f);
				if (SoundManager.Instance != null) {
					SoundManager.Instance.ItemUnlocked();
				}
				yield return new WaitForSeconds(2.3f);
				ObjectPooler.current.Write(string.Empty, null, 0.2f);
				yield return new WaitForSeconds(0.2f);
			}
		} else {
			// With nothing to announce, the game over info still waits 1 s.
			yield return new WaitForSeconds(1f);
		}
		GameManager.Instance.GameOverInfo();
	}

	/// <summary>
	/// Only INTRO starts unlocked. The list holds 42 entries, so the last valid stage index is 41.
	/// </summary>
	void CreateStages() {
		stageList = new List<StageData>();//reset list ensin, koska välillä se ei resettaudu jostain syystä
		stageList.Add(new StageData("INTRO", true));
		stageList.Add(new StageData("MISSION 1", false));
		stageList.Add(new StageData("MISSION 2", false));
		stageList.Add(new StageData("MISSION 3", false));
		stageList.Add(new StageData("MISSION 4", false));	//5
		stageList.Add(new StageData("MISSION 5", false));
		stageList.Add(new StageData("MISSION 6", false));
		stageList.Add(new StageData("MISSION 7", false));
		stageList.Add(new StageData("MISSION 8", false));
		stageList.Add(new StageData("MISSION 9", false));	//10
		stageList.Add(new StageData("MISSION 10", false));
		stageList.Add(new StageData("MISSION 11", false));
		stageList.Add(new StageData("MISSION 12", false));
		stageList.Add(new StageData("MISSION 13", false));
		stageList.Add(new StageData("MISSION 14", false));	//15
		stageList.Add(new StageData("MISSION 15", false));
		stageList.Add(new StageData("MISSION 16", false));
		stageList.Add(new StageData("MISSION 17", false));
		stageList.Add(new StageData("MISSION 18", false));
		stageList.Add(new StageData("MISSION 19", false));	//20
		stageList.Add(new StageData("HELI 100", false));
		stageList.Add(new StageData("MISSION 21", false));
		stageList.Add(new StageData("MISSION 22", false));
		stageList.Add(new StageData("MISSION 23", false));
		stageList.Add(new StageData("MISSION 24", false));	//25
		stageList.Add(new StageData("MISSION 25", false));
		stageList.Add(new StageData("MISSION 26", false));
		stageList.Add(new StageData("MISSION 27", false));
		stageList.Add(new StageData("MISSION 28", false));
		stageList.Add(new StageData("MISSION 29", false));	//30
		stageList.Add(new StageData("MISSION 30", false));
		stageList.Add(new StageData("MISSION 31", false));
		stageList.Add(new StageData("MISSION 31", false));
		stageList.Add(new StageData("MISSION 32", false));
		stageList.Add(new StageData("MISSION 33", false));	//35
		stageList.Add(new StageData("MISSION 34", false));
		stageList.Add(new StageData("MISSION 35", false));
		stageList.Add(new StageData("MISSION 36", false));
		stageList.Add(new StageData("MISSION 37", false));
		stageList.Add(new StageData("MISSION 38", false));	//40
		stageList.Add(new StageData("MISSION 39", false));
		stageList.Add(new StageData("MISSION 40", false));
	}

	/// <summary>
	/// Keeps completion consistent with unlocking: whenever stage i+1 is unlocked, stage i is
	/// marked completed. For example, stage 3 unlocked with stage 2 not completed sets stage 2
	/// completed. The last stage has no successor and is skipped.
	/// </summary>
	void ValidateStages() {
		bool somethingChanged = false;
		for (int i = 0; i < stageList.Count; i++) {
			int seuraava = i + 1;
			if (seuraava >= stageList.Count) {
				continue;
			}
			if (stageList[seuraava] != null && stageList[i] != null) {
				if (stageList[seuraava].unlocked && !stageList[i].completed) {
					Debug.Log("Validating.. " +i);
					stageList[i].completed = true;
					somethingChanged = true;
				}
			}
		}
		// Writes back only when a flag was repaired.
		if (somethingChanged) {
			Save();
		}
	}

	/// <summary>
	/// Unlocks every stage in memory without saving; the flags persist only if a later Save runs.
	/// </summary>
	public void UnlockStages() {
		Debug.Log("CHEAT: UnlockStages");
		foreach(StageData tmpStage in stageList) {
			tmpStage.unlocked = true;
		}
	}

	/// <summary>
	/// Indices at or past the end return false.
	/// </summary>
	public bool isStageUnlocked(int num) {
		if (num < stageList.Count) {
			return stageList[num].unlocked;
		}
		return false;
	}

	/// <summary>
	/// Treats the StageIndex key as the current stage and saves at once.
	/// </summary>
	public void StageCompleted() {
		if (stageList.Count > getCurrentStageIndex() && stageList[getCurrentStageIndex()] != null) {
			stageList[getCurrentStageIndex()].completed = true;
			Save();
		}
	}

	/// <summary>
	/// Also moves StageIndex forward, so the newly unlocked stage becomes the current one. On the
	/// final stage the next index is out of range and nothing changes.
	/// </summary>
	public void UnlockNextStage() {
		int nextStageIndex = getCurrentStageIndex() + 1;
		if (stageList.Count > nextStageIndex && stageList[nextStageIndex] != null) {
			stageList[nextStageIndex].unlocked = true;
			PlayerPrefs.SetInt("StageIndex", nextStageIndex);
			Save();
		}
	}

	public bool isCurrentStageCompleted() {
		if (stageList.Count > getCurrentStageIndex() && stageList[getCurrentStageIndex()] != null) {
			return stageList[getCurrentStageIndex()].completed;
		}
		return false;
	}

	public bool isNextAlreadyUnlocked() {
		int nextStageIndex = getCurrentStageIndex() + 1;
		if (stageList.Count > nextStageIndex && stageList[nextStageIndex] != null) {
			return stageList[nextStageIndex].unlocked;
		}
		return false;
	}

	/// <summary>
	/// With 42 stages this is true at index 41.
	/// </summary>
	public bool isFinalStage() {
		return getCurrentStageIndex() == stageList.Count - 1;
	}

	/// <summary>
	/// Always false, so WaveCountInfo always returns an empty string.
	/// </summary>
	public bool isEndlessStage() {
		return false;
	}

	/// <summary>
	/// Returns 0 when the key was never written, which selects INTRO.
	/// </summary>
	public int getCurrentStageIndex() {
		return PlayerPrefs.GetInt("StageIndex");
	}

	public string getStageName(int id) {
		if (stageList.Count > id && stageList[id] != null) {
			return stageList[id].myName;
		}
		return string.Empty;
	}

	public string WaveCountInfo() {
		string ret = string.Empty;
		if (isEndlessStage()) {
			ret = "ENDLESS MODE";
		}
		return ret;
	}

	/// <summary>
	/// For current stages 1 to 20 that are still locked, names the stage before it as the
	/// requirement: index 3 locked gives LOCKED, two line breaks and COMPLETE MISSION 2. Index 0,
	/// unlocked stages and indices above 20 give an empty string.
	/// </summary>
	public string DynamicUnlockInfo() {
		string ret = string.Empty;
		if (getCurrentStageIndex() == 0) {
			ret = string.Empty; // Intro aina unlocked
		} else if (getCurrentStageIndex() == 1  &&  !isStageUnlocked(1)) {
			ret = "LOCKED\n\nCOMPLETE " + getStageName(0);
		} else if (getCurrentStageIndex() == 2  &&  !isStageUnlocked(2)) {
			ret = "LOCKED\n\nCOMPLETE " + getStageName(1);
		} else if (getCurrentStageIndex() == 3  &&  !isStageUnlocked(3)) {
			ret = "LOCKED\n\nCOMPLETE " + getStageName(2);
		} else if (getCurrentStageIndex() == 4  &&  !isStageUnlocked(4)) {
			ret = "LOCKED\n\nCOMPLETE " + getStageName(3);
		} else if (getCurrentStageIndex() == 5  &&  !isStageUnlocked(5)) {
			ret = "LOCKED\n\nCOMPLETE " + getStageName(4);
		} else if (getCurrentStageIndex() == 6  &&  !isStageUnlocked(6)) {
			ret = "LOCKED\n\nCOMPLETE " + getStageName(5);
		} else if (getCurrentStageIndex() == 7  &&  !isStageUnlocked(7)) {
			ret = "LOCKED\n\nCOMPLETE " + getStageName(6);
		} else if (getCurrentStageIndex() == 8  &&  !isStageUnlocked(8)) {
			ret = "LOCKED\n\nCOMPLETE " + getStageName(7);
		} else if (getCurrentStageIndex() == 9  &&  !isStageUnlocked(9)) {
			ret = "LOCKED\n\nCOMPLETE " + getStageName(8);
		} else if (getCurrentStageIndex() == 10  &&  !isStageUnlocked(10)) {
			ret = "LOCKED\n\nCOMPLETE " + getStageName(9);
		}else if (getCurrentStageIndex() == 11  &&  !isStageUnlocked(11)) {
			ret = "LOCKED\n\nCOMPLETE " + getStageName(10);
		} else if (getCurrentStageIndex() == 12  &&  !isStageUnlocked(12)) {
			ret = "LOCKED\n\nCOMPLETE " + getStageName(11);
		} else if (getCurrentStageIndex() == 13  &&  !isStageUnlocked(13)) {
			ret = "LOCKED\n\nCOMPLETE " + getStageName(12);
		} else if (getCurrentStageIndex() == 14  &&  !isStageUnlocked(14)) {
			ret = "LOCKED\n\nCOMPLETE " + getStageName(13);
		} else if (getCurrentStageIndex() == 15  &&  !isStageUnlocked(15)) {
			ret = "LOCKED\n\nCOMPLETE " + getStageName(14);
		} else if (getCurrentStageIndex() == 16  &&  !isStageUnlocked(16)) {
			ret = "LOCKED\n\nCOMPLETE " + getStageName(15);
		} else if (getCurrentStageIndex() == 17  &&  !isStageUnlocked(17)) {
			ret = "LOCKED\n\nCOMPLETE " + getStageName(16);
		} else if (getCurrentStageIndex() == 18  &&  !isStageUnlocked(18)) {
			ret = "LOCKED\n\nCOMPLETE " + getStageName(17);
		} else if (getCurrentStageIndex() == 19  &&  !isStageUnlocked(19)) {
			ret = "LOCKED\n\nCOMPLETE " + getStageName(18);
		} else if (getCurrentStageIndex() == 20  &&  !isStageUnlocked(20)) {
			ret = "LOCKED\n\nCOMPLETE " + getStageName(19);
		}
		return ret;
	}

	/// <summary>
	/// Keyed by name; only keys also listed in kopteriAvaimet can be chosen, and the getHeli
	/// getters fall back to defaults for a chosen key that is not in this dictionary.
	/// </summary>
	void CreateVehicles() {
		kopterit = new Dictionary<string, Vehicle>();
		kopterit.Add("KORSO",   new Vehicle(0, "KORSO",   3, 1, 4,    0 , true));
		kopterit.Add("REKOLA",  new Vehicle(1, "REKOLA",  1, 3, 5, 5999 , false));
		kopterit.Add("MATARI",  new Vehicle(2, "MATARI",  1, 3, 5, 5999 , false));
		kopterit.Add("KULOMAKI",new Vehicle(1, "KULOMAKI",1, 3, 5, 5999 , false));
	}

	void Update() {
		CancelButton();
	}

	/// <summary>
	/// Key shortcuts: U flips the quality level and P unlocks all stages.
	/// </summary>
	void Developer() {
		if (Input.GetKeyDown(KeyCode.U)) {
			ToggleQualityLevel();
		}
		if (Input.GetKeyDown(KeyCode.P)) {
			UnlockStages();
		}
	}

	void LandscapeMode() {
		portraitMode = false;
		ortho = origOrtho;
	}

	/// <summary>
	/// Portrait widens the orthographic size by the aspect ratio; LandscapeMode restores the base
	/// 80.
	/// </summary>
	void PortraitMode() {
		portraitMode = true;
		ortho = origOrtho * aspectRatio;
	}

	public bool isPortrait() {
		return portraitMode;
	}

	public float getAspectRatio() {
		return aspectRatio;
	}

	public float currentOrtho() {
		return ortho;
	}

	/// <summary>
	/// Steps through kopteriAvaimet with wrap-around: with two keys, 1 + 1 becomes 0 and 0 - 1
	/// becomes 1. Any overshoot past the end resets to 0 instead of wrapping by the remainder.
	/// </summary>
	public void BrowseHeli(int dir) {
		chosenHeli += dir;
		if (chosenHeli > kopteriAvaimet.Length - 1) {
			chosenHeli = 0;
		} else if (chosenHeli < 0) {
			chosenHeli = kopteriAvaimet.Length - 1;
		}
	}

	public int getChosenHeli() {
		return chosenHeli;
	}

	/// <summary>
	/// Looks up the chosen key in kopterit; a key that is not present gives N/A.
	/// </summary>
	public string getHeliName() {
		string ret = "N/A";
		if (kopterit.ContainsKey(kopteriAvaimet[chosenHeli])) {
			ret = kopterit[kopteriAvaimet[chosenHeli]].nickname;
		}
		return ret;
	}

	/// <summary>
	/// Speed, like firepower below, defaults to 1 when the chosen key is missing from kopterit.
	/// </summary>
	public int getHeliSpeed() {
		int ret = 1;
		if (kopterit.ContainsKey(kopteriAvaimet[chosenHeli])) {
			ret = kopterit[kopteriAvaimet[chosenHeli]].speed;
		}
		return ret;
	}

	public int getHeliFp() {
		int ret = 1;
		if (kopterit.ContainsKey(kopteriAvaimet[chosenHeli])) {
			ret = kopterit[kopteriAvaimet[chosenHeli]].firepower;
		}
		return ret;
	}

	/// <summary>
	/// The text is chosen by index alone, not read from kopterit; every index above 2 gets the
	/// triple-shot text.
	/// </summary>
	public string getHeliSpecs() {
		string ret = "SPEED: N/A\nFIREPOWER: N/A";
		if (chosenHeli == 0) {
			ret = "SPEED: ***\nHITPOINTS: 1\nWEAPON: MACHINE GUN";
		} else if (chosenHeli == 1) {
			ret = "SPEED: **\nHITPOINTS: 1\nWEAPON: LASER";
		} else if (chosenHeli == 2) {
			ret = "SPEED: ***\nHITPOINTS: 1\nWEAPON: HOMING SHOT";
		} else {
			ret = "SPEED: **\nHITPOINTS: 1\nWEAPON: TRIPLE SHOT";
		}
		return ret;
	}

	/// <summary>
	/// Repeats merkki luku times, so (3, '*') gives ***; zero or negative counts give an empty
	/// string.
	/// </summary>
	public string IntToString(int luku, char merkki) {
		string ret = string.Empty;
		for (int i = 0; i < luku; i++) {
			ret = ret + merkki;
		}
		return ret;
	}

	/// <summary>
	/// Null or empty destinations fall back to the title scene.
	/// </summary>
	public void GoTo(string destination) {
		if (destination == null || destination.Length < 1) {
			destination = "title";
		}
		MySceneLoader.LoadLevel(destination);
	}

	/// <summary>
	/// Losing focus while a GameManager exists opens its pause menu and sets the phase to Paused,
	/// so the Cancel button then resumes.
	/// </summary>
	void OnApplicationFocus(bool hasFocus) {
		if (GameManager.Instance != null && !hasFocus) {
			GameManager.Instance.PauseMenu(true);
			ChangeMenu(MenuPhase.Paused);
		}
	}

	/// <summary>
	/// Increments before reading, so right after GameStart the first item returned is index 1 and
	/// index 0 comes last in each cycle: with three items the order is 1, 2, 0, 1 and so on. The
	/// pool must not be empty.
	/// </summary>
	public PowerupData GetNextPowerup() {//palauttaa satunnaisen itemin listalta tasapainotetusti
		currentPowerupIndex ++;
		if (currentPowerupIndex >= powerupPool.Count) {
			currentPowerupIndex = 0;
		}
		return powerupPool[currentPowerupIndex];
	}

	/// <summary>
	/// Numbering counts every stage, locked or not, so each entry keeps its position: with only
	/// stages 0 and 2 unlocked the result is 1. INTRO and 3. MISSION 2 on separate lines.
	/// </summary>
	public string ListOfStages() {
		string ret = string.Empty;
		int counter = 1;
		if (stageList != null && stageList.Count > 0) {
			foreach(StageData tmpS in stageList) {
				if (tmpS.unlocked) {
					ret = ret + counter + ". " + tmpS.myName + "\n";
				}
				counter++;
			}
		}
		return ret;
	}

	public string ListOfPowerups() {
		string ret = string.Empty;
		int counter = 1;
		if (powerupPool != null && powerupPool.Count > 0) {
			foreach (PowerupData tmpP in powerupPool) {
				ret = ret + counter + ". " + tmpP.myName + "\n";
				counter++;
			}
		}
		return ret;
	}

	/// <summary>
	/// In-place Fisher-Yates shuffle; Random.Range with integer bounds excludes the upper bound, so
	/// each swap partner is drawn from i up to the last index.
	/// </summary>
	void ShufflePowerupList() {
		for (int i = 0; i < powerupPool.Count; i++) {
			PowerupData temp = powerupPool[i];
			int randomIndex = Random.Range(i, powerupPool.Count);
			powerupPool[i] = powerupPool[randomIndex];
			powerupPool[randomIndex] = temp;
		}
		Debug.Log("Shuffled list:\n" + ListOfPowerups());
	}

	/// <summary>
	/// Clears the saved pool, stages and cumulative wave count, rebuilds the default stages with
	/// only INTRO unlocked, then saves this fresh state. StageIndex is left as it was.
	/// </summary>
	public void ResetUnlocks() {
		PlayerPrefs.DeleteKey("HeliSaves");
		powerupPool = new List<PowerupData>();
		PlayerPrefs.DeleteKey("StageSaves");
		PlayerPrefs.DeleteKey("CumulativeWaveCount");
		CreateStages();
		Save();
	}

	/// <summary>
	/// Wipes every PlayerPrefs key, StageIndex and VideoFX included, before resetting and saving
	/// the lists.
	/// </summary>
	public void HardReset() {
		PlayerPrefs.DeleteAll();
		ResetUnlocks();
		Save();
	}

	/// <summary>
	/// Writes both lists in full every time; the stage index and unlock wave markers are stored
	/// separately as plain keys.
	/// </summary>
	void Save() {
		Debug.Log("Saving powerup data...");
		PlayerPrefsSerializer.Save("HeliSaves", powerupPool);//PowerupData lista
		Debug.Log("Saving stage data...");
		PlayerPrefsSerializer.Save("StageSaves", stageList);//StageData lista
	}

	void Load() {
		// A save is used only when its key exists and the stored string is longer than one
		// character; otherwise the defaults stay. The loaded lists are copied into new List
		// instances.
		if (PlayerPrefs.HasKey("HeliSaves") && PlayerPrefs.GetString("HeliSaves").Length > 1) {
			Debug.Log("Loading saved data...");
			List<PowerupData> saveList = PlayerPrefsSerializer.Load<List<PowerupData>>("HeliSaves");
			powerupPool = new List<PowerupData>(saveList);
		}

		if (PlayerPrefs.HasKey("StageSaves") && PlayerPrefs.GetString("StageSaves").Length > 1) {
			Debug.Log("Loading saved data2...");
			List<StageData> saveList = PlayerPrefsSerializer.Load<List<StageData>>("StageSaves");
			stageList = new List<StageData>(saveList);
		}
	}

	/// <summary>
	/// Names already in the pool are ignored, so repeated calls do nothing and leave the unlock
	/// wave markers alone. A new entry starts with duration 0.
	/// </summary>
	public void AddItemToPowerupPool(string pName) {
		bool duplicate = false;
		foreach (PowerupData tmpP in powerupPool) {
			if (tmpP.myName == pName) {
				duplicate = true;
			}
		}
		if (!duplicate) {
			powerupPool.Add(new PowerupData(pName, 0f));
			Save();
			//tallennetaan milloin viimeksi unlockattu:
			int currentWaveCount  = PlayerPrefs.GetInt("CumulativeWaveCount");
			PlayerPrefs.SetInt("LastUnlockWaveWas", currentWaveCount);
			// The next unlock target is 7 waves after the cumulative count at this unlock;
			// getUnlockPercent measures progress between these two keys.
			PlayerPrefs.SetInt("NextUnlockWaveIs",  currentWaveCount + 7);
			//lisätään kertalistaan
			thisRoundUnlocks.Add(pName); // tutkitaan gameoveritilassa
		}
	}

	/// <summary>
	/// Reports the first pool entry with a matching name; names not in the pool, or a null pool,
	/// count as inactive.
	/// </summary>
	public bool isPowerupActive(string nameTag) {
		if (powerupPool == null) {
			return false;
		}
		foreach (PowerupData tmpP in powerupPool) {
			if (tmpP.myName == nameTag) {
				return tmpP.isActive();
			}
		}
		return false;
	}

	/// <summary>
	/// Only logs: entries with a positive duration are printed with their active state.
	/// </summary>
	public void CheckActivePowerups() {
		if (powerupPool.Count <= 0) {
			return;
		}
		foreach (PowerupData tmpP in powerupPool) {
			if (tmpP.duration > 0f) {
				Debug.Log(tmpP.myName + " is active: " + tmpP.isActive());
			}
		}
	}

	/// <summary>
	/// Returns null, not an empty list, when the pool is empty, so callers need a null check.
	/// </summary>
	public List<string> ActivePowerups() {
		List<string> ret = new List<string> ();
		if (powerupPool.Count <= 0) {
			return null;
		}
		foreach (PowerupData tmpP in powerupPool) {
			if (tmpP.isActive()) {
				ret.Add(tmpP.myName);
			}
		}
		return ret;
	}

	public void DeactivateAllPowerups() {
		if (powerupPool.Count <= 0) {
			return;
		}
		foreach (PowerupData tmpP in powerupPool) {
			tmpP.Deactivate();
		}
	}

	/// <summary>
	/// Being in the pool is what counts as unlocked.
	/// </summary>
	public bool isPowerupUnlocked(string nameTag) {
		foreach (PowerupData tmpP in powerupPool) {
			if (tmpP.myName == nameTag) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Adds all 22 powerups through the normal unlock path, so each new one is saved, updates the
	/// unlock wave keys and is announced at game over.
	/// </summary>
	public void DebugAddAllPowerups() {
		AddItemToPowerupPool("SHIELD");
		AddItemToPowerupPool("SMART BOMB");
		AddItemToPowerupPool("180");
		AddItemToPowerupPool("360");
		AddItemToPowerupPool("AMOK");
		AddItemToPowerupPool("SLOWMO");
		AddItemToPowerupPool("SUPER SHIELD");
		AddItemToPowerupPool("SUPER SHOT");
		AddItemToPowerupPool("HYPER SHOT");
		AddItemToPowerupPool("LASER 360");
		AddItemToPowerupPool("HYPERBOLE");
		AddItemToPowerupPool("HYPER SHIELD");
		AddItemToPowerupPool("BIG GUN");
		AddItemToPowerupPool("SWARM");
		AddItemToPowerupPool("PLASMA HOUND");
		AddItemToPowerupPool("GRID");
		AddItemToPowerupPool("MISSILES");
		AddItemToPowerupPool("ROW");
		AddItemToPowerupPool("BLADE");
		AddItemToPowerupPool("CLEANSE");
		AddItemToPowerupPool("HEAVY FIRE");
		AddItemToPowerupPool("NUKE BOMBER");
	}

	/// <summary>
	/// Thresholds are cumulative: every call tries all names whose wave has been reached, and
	/// AddItemToPowerupPool drops those already owned. For example, currentWave 20 ensures SHIELD,
	/// SMART BOMB, MISSILES and SWARM.
	/// </summary>
	public void CheckPowerupUnlocks(int currentWave) {
		Debug.Log("Total waves done: " + currentWave);
		if (currentWave >= 3) {
			 AddItemToPowerupPool("SHIELD");
		}
		if (currentWave >= 7) {
			 AddItemToPowerupPool("SMART BOMB");
		}
		if (currentWave >= 13) {
			 AddItemToPowerupPool("MISSILES");
		}
		if (currentWave >= 20) {
			 AddItemToPowerupPool("SWARM");
		}
		if (currentWave >= 27) {
			 AddItemToPowerupPool("AMOK");
		}
		if (currentWave >= 34) {
			 AddItemToPowerupPool("SLOWMO");
		}
		if (currentWave >= 41) {
			 AddItemToPowerupPool("BLADE");
		}
		if (currentWave >= 48) {
			 AddItemToPowerupPool("SUPER SHOT");
		}
		if (currentWave >= 55) {
			 AddItemToPowerupPool("ROW");
		}
		if (currentWave >= 62) {
			 AddItemToPowerupPool("HEAVY FIRE");
		}
		if (currentWave >= 69) {
			 AddItemToPowerupPool("PLASMA HOUND");
		}
		if (currentWave >= 76) {
			 AddItemToPowerupPool("LASER 360");
		}
		if (currentWave >= 90) {
			 AddItemToPowerupPool("CLEANSE");
		}
		if (currentWave >= 97) {
			 AddItemToPowerupPool("NUKE BOMBER");
		}
		if (currentWave >= 104) {
			 AddItemToPowerupPool("HYPERBOLE");
		}
		if (currentWave >= 111) {
			 AddItemToPowerupPool("HYPER SHOT");
		}
		if (currentWave >= 118) {
			 AddItemToPowerupPool("GRID");
		}
		if (currentWave >= 125) {
			 AddItemToPowerupPool("SUPER SHIELD");
		}
		if (currentWave >= 132) {
			 AddItemToPowerupPool("180");
		}
		if (currentWave >= 139) {
			 AddItemToPowerupPool("HYPER SHIELD");
		}
		if (currentWave >= 147) {
			 AddItemToPowerupPool("360");
		}
	}

	/// <summary>
	/// Fraction of the way from the last unlock wave to the next, clamped to 0..1; last is a float,
	/// so the division is floating point. Example: last 10, next 17 and cumulative 13 give 3 / 7,
	/// about 0.43. Returns 0 until an unlock has stored NextUnlockWaveIs.
	/// </summary>
	public float getUnlockPercent() {
		float last = PlayerPrefs.GetInt("LastUnlockWaveWas");
		return PlayerPrefs.HasKey("NextUnlockWaveIs") ? Mathf.Clamp01((PlayerPrefs.GetInt("CumulativeWaveCount") - last) / (PlayerPrefs.GetInt("NextUnlockWaveIs") - last)) : 0f;
	}

	/// <summary>
	/// Clears the continue count, then goes to stage select when StageWasUnlocked or
	/// StageWasCompleted is set, and otherwise reloads the current scene. Every branch destroys the
	/// GameManager object and stops ambient sound before loading.
	/// </summary>
	public void Retry() {
		Debug.Log("GM: Retry");
		ResetContinueCount();
		if (PlayerPrefs.GetInt("StageWasUnlocked") > 0 || PlayerPrefs.GetInt("StageWasCompleted") > 0) {
			if (GameManager.Instance != null) {
				Destroy(GameManager.Instance.gameObject);
			}
			if (SoundManager.Instance != null) {
				SoundManager.Instance.PlayAmbient(false);
			}
			GoTo("select");
		} else {
			if (MainosManager.Instance != null) {
				MainosManager.Instance.Retry();
				// When MainosKatko returns true, ShowInterstitial is called before the reload;
				// otherwise the reload happens on its own.
				if (MainosManager.Instance.MainosKatko()) {
					if (GameManager.Instance != null) {
						Destroy(GameManager.Instance.gameObject);
					}
					if (SoundManager.Instance != null) {
						SoundManager.Instance.PlayAmbient(false);
					}
					MainosManager.Instance.ShowInterstitial();
					GoTo(MySceneLoader.loadedLevelName());
				} else {
					if (GameManager.Instance != null) {
						Destroy(GameManager.Instance.gameObject);
					}
					if (SoundManager.Instance != null) {
						SoundManager.Instance.PlayAmbient(false);
					}
					GoTo(MySceneLoader.loadedLevelName());
				}
			} else {
				if (GameManager.Instance != null) {
					Destroy(GameManager.Instance.gameObject);
				}
				if (SoundManager.Instance != null) {
					SoundManager.Instance.PlayAmbient(false);
				}
				GoTo(MySceneLoader.loadedLevelName());
			}
		}
	}

	/// <summary>
	/// Stores the wave to resume from, raises the continue flag and reloads the current scene;
	/// because this object survives the load, ChangeMenu can pass the values on once the phase
	/// becomes Game.
	/// </summary>
	public void Continue(int fromWave, int totalWaves) {
		if (MainosManager.Instance != null) {
			MainosManager.Instance.Continue();
		}
		if (GameManager.Instance != null) {
			Destroy(GameManager.Instance.gameObject);
		}
		if (SoundManager.Instance != null) {
			SoundManager.Instance.PlayAmbient(false);
		}
		totalWaveCount     = totalWaves;
		continueWave       = fromWave;
		continueInProgress = true;
		// Counts continues until Retry calls ResetContinueCount.
		continuesUsed ++;
		GoTo(MySceneLoader.loadedLevelName());
	}

	public void ResetContinueCount() {
		continuesUsed = 0;
	}

	public void ContinueDone() {
		continueInProgress = false;
	}

	public bool isContinueInProgress() {
		return continueInProgress;
	}

	public int countContinuesUsed() {
		return continuesUsed;
	}

	/// <summary>
	/// Clamps the result to 1..30, so 30 + 1 stays 30 and 1 - 1 stays 1.
	/// </summary>
	public void BrowseStartWave(int dir) {
		int maxW = 30;
		int temp = startWave;
		temp += dir;
		if (temp > maxW) {
			temp = maxW;
		} else if (temp < 1) {
			temp = 1;
		}
		SetStartWave(temp);
	}

	public void SetStartWave(int wav) {
		startWave = wav;
	}

	public int getStartWave() {
		return startWave;
	}

	public int getContinueWave() {
		return continueWave;
	}

	public int getQualityLevel() {
		if (PlayerPrefsX.GetBool("VideoFX")) {
			return 1;
		} else {
			return 0;
		}
	}

	/// <summary>
	/// Flips the saved VideoFX flag and applies quality level 1 when it is on and 0 when off; the
	/// second argument applies expensive changes as well.
	/// </summary>
	public void ToggleQualityLevel() {
		bool videofx = !PlayerPrefsX.GetBool("VideoFX");
		PlayerPrefsX.SetBool("VideoFX", videofx);
		int qL = 0;
		if (videofx) {
			qL = 1;
		}
		QualitySettings.SetQualityLevel(qL, true);
	}
}
