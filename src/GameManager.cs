/*
 * Runs one play session of a flying game: it spawns the chosen player craft, turns keyboard, mouse
 * and touch input into steering, dash and powerup use each frame, and moves the camera after the
 * craft in LateUpdate. Other components reach it through the static Instance to report waves,
 * register enemies and lock-on targets, push the player back inside the boundary and end the
 * stage. In return it answers queries for the player position and the nearest enemy. Timestamps
 * compared against Time.time (nextDash, shieldEndsAt, godmodeEndsAt, bulletTimeEnd,
 * nextPowerupPossibleAt) drive every cooldown and timed effect. The session ends through
 * StageClear or GameOver, and whichever runs first sets gameOver, saves best time and wave to
 * PlayerPrefs and checks stage unlocks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {
	/// <summary>
	/// Set by the first Awake; a later copy destroys its own GameObject and leaves this reference
	/// unchanged.
	/// </summary>
	public static GameManager Instance = null;
	public GameObject HUDPanel;
	public GameObject gameOverPanel;
	public Text gameOverText;
	public Text gameOverSubText;
	public Text retryText;

	public Text infoboard;
	/// <summary>
	/// Read from the infoboard object in Start; WriteInfo rewinds and replays it on each new
	/// message.
	/// </summary>
	private AnimScale infoboardAnim;

	public Text waveEndInfo;

	public AnimScale powerupInventory;
	public Text waveText;
	public Text tEnemyCount;
	public Text tPlayerHP;
	public Text tCurrPowerup;
	public Text tDashTitle;
	public Image iCurrPowerup;
	public RectTransform crosshair;
	Image crosshairRend;

	/// <summary>
	/// specialWeaponLoaded counts toward this; the weapon counts as loaded only when the two are
	/// equal.
	/// </summary>
	[HideInInspector]
	int specialWeaponMax = 10;

	[HideInInspector]
	int specialWeaponLoaded;
	/// <summary>
	/// Time.time after which InfoTimer clears the infoboard text.
	/// </summary>
	float infoTimer;
	/// <summary>
	/// Time.time after which InfoTimer clears the wave end text.
	/// </summary>
	float waveEndInfoTimer;
	float powerupInfoTimer;

	public Transform mainCamRoot;
	public Shake cameraShake;

	public GameObject[] playerPrefabs;
	/// <summary>
	/// Instance spawned in Start; playerTransform, playerSteer, playerRb and playerHp are all read
	/// from it there, before anything uses them.
	/// </summary>
	GameObject player;
	public Transform arrowPrefab;
	Transform directionArrow;
	Hitpoints playerHp;
	Transform playerTransform;
	PlayerSteer playerSteer;
	Rigidbody playerRb;
	int currentWave;

	[SerializeField]
	bool gameStarted;
	[SerializeField]
	bool gameOver;
	float myTime;
	float gameStartTime;
	public Material baseMat;
	public Material damageMat;
	bool playerWon;

	public Border borders;
	/// <summary>
	/// One spare life: Update spends it by resetting hitpoints instead of ending the game.
	/// </summary>
	int extraLives;

	/// <summary>
	/// Set by Dash and used up by the next Update pass, which performs the jump; while it is true
	/// the shield also counts as active.
	/// </summary>
	bool doDash;
	/// <summary>
	/// Keeps the player collider off for the whole session and stops powerup spawning.
	/// </summary>
	public bool debugGodMode;
	public Text itemGuide;

	public void SetPlayerSpeed(int value, float accValue)
	{
		playerSpeed = value;
		acceleration = accValue;
	}
	public void SetPlayerRotSpeed(int value)
	{
		rotSpeed = value;
	}
	public void SetPlayerFiringRange(int value)
	{
		// Stored squared so the target searches can compare against sqrMagnitude without a square
		// root; a value of 100 gives 10000.
		playerFiringRange = value * value;
	}
	public void SetPlayerBombRadius(int value)
	{
		specialBombRadius = value;
	}

	public int getSpecialBombRadius()
	{
		return specialBombRadius;
	}
	public Transform getPlayerTransform()
	{
		return playerTransform;
	}
	public Vector3 getPlayerPos()
	{
		// Before the game starts playerTransform is unset, so the origin is returned instead.
		if(gameStarted)
			return playerTransform.position;
		return Vector3.zero;
	}

	public bool didPlayerWon()
	{
		return playerWon;
	}

	public bool isGameOver()
	{
		return gameOver;
	}
	public bool isGameStarted()
	{
		return gameStarted;
	}

	#region PLAYER MOVEMENT
	int playerSpeed = 60;

	float rotSpeed = 220;

	/// <summary>
	/// Squared firing range: 10000 means 100 world units.
	/// </summary>
	int playerFiringRange = 10000;

	int specialBombRadius = 120;

	float acceleration = 4.7f;

	/// <summary>
	/// Target rotation, velocity and camera position; Update, MovePlayer and LateUpdate write these
	/// as they go.
	/// </summary>
	Quaternion wantedRot = Quaternion.LookRotation (Vector3.forward);
	Vector3 wantedVelo = Vector3.zero;
	Vector3 wantedCameraPos = Vector3.zero;

	/// <summary>
	/// Height the craft is spawned at and the camera is held at; spawned powerups use it too.
	/// </summary>
	public float flightHeight = 74;
	/// <summary>
	/// Capacity of myTargets; AddTarget drops the oldest entry once it is reached.
	/// </summary>
	int maxTargets = 4;
	/// <summary>
	/// ReverseSteering ignores a vertical finger gap under this many pixels and reaches full turn
	/// strength at maxFingerDistance.
	/// </summary>
	float minFingerDistance = 80;
	float maxFingerDistance = 480;

	int dashSpeed = 450;
	/// <summary>
	/// Seconds; reset to dashDuration after each dash.
	/// </summary>
	float dashTimeLeft =  0.095f;
	float dashDuration = 0.095f;
	int dashLength = 80;
	float specialWeaponFireRate = 1.5f;
	float rotDir;
	float bothPressedTimer;

	Vector3 prevPVelo;
	Vector3 curVel;

	Vector3 velocity = Vector3.zero;
	#endregion

	public GameObject gameMenu;
	public GameObject pauseMenu;

	/// <summary>
	/// Keeps one GameManager alive across scene loads.
	/// </summary>
	public void Awake(){
		if (Instance == null){
			Instance = this;
		}
		else if (Instance != this){
			Destroy(gameObject);    
		}

		DontDestroyOnLoad(gameObject);
	}

	void Start(){
		// Forces a collection now, at session start, before gameplay allocations begin.
		System.GC.Collect();

		infoboardAnim = infoboard.gameObject.GetComponent<AnimScale>();

		tDashTitle.text = "DASH";

		itemGuide.gameObject.SetActive(false);

		// Zeroed before the listener is attached, so this reset does not start the progress flash.
		wavesProgress.value = 0;
		wavesProgress.onValueChanged.AddListener(delegate {WavesProgressValueChangeCheck(); });
		wavesProgressFill = wavesProgress.fillRect.gameObject.GetComponent<Image>();

		dashSliderFill = dashSlider.fillRect.gameObject.GetComponent<Image>();

		paused = false;
		timesLineCrossed = 0;

		timeBeyondBorder = 0;

		// Clears dash state and sets the powerup slot to the plain dash icon before any pickup.
		doDash = false;
		dashTimeLeft = dashDuration;

		//Init powerup icon
		iCurrPowerup.enabled = false;
		iCurrPowerup.sprite = GeneralManager.Instance.getDashIcon();
		tCurrPowerup.text = "DASH";
		iCurrPowerup.enabled = true;

		// Both flags start at 0 for the session; CheckStageUnlock raises them to 1 when the stage
		// is won.
		PlayerPrefs.SetInt("StageWasUnlocked", 0);
		PlayerPrefs.SetInt("StageWasCompleted", 0);

		// Captured here so UpdateBulletTime can restore the normal physics step after slow motion.
		origFixedDeltaTime = Time.fixedDeltaTime;

		crosshairRend = crosshair.GetComponent<Image>();

		// The first powerup may appear powerupSpawnRate (9) seconds after start.
		nextPowerupPossibleAt = Time.time + powerupSpawnRate;

		// The arrow is created only once and stays hidden until Update needs it.
		if (directionArrow == null)
		{
			directionArrow = Instantiate (arrowPrefab);
			directionArrow.gameObject.SetActive (false);
		}

		// The prefab index comes from GeneralManager's chosen craft; the player starts at the
		// origin, flightHeight units up.
		player = Instantiate (playerPrefabs[GeneralManager.Instance.getChosenHeli()], Vector3.up * flightHeight, Quaternion.identity);
		player.name = "PELAAJA";
		HUDPanel.SetActive(true);
		gameOverPanel.SetActive (false);
		extraLives = 0;
		playerWon = false;
		gameOverText.text = string.Empty;
		gameOverSubText.text = string.Empty;
		gameOver = false;
		gameStarted = true;

		playerTransform = player.transform;

		// A helper transform kept 500 units above the player; getBackupTarget moves it back there
		// on each call.
		if (backupTarget == null)
		{
			backupTarget = new GameObject("backupTarget").transform;
			backupTarget.position = player.transform.position + Vector3.up * 500;
		}

		playerSteer = player.GetComponent<PlayerSteer> ();
		playerRb = player.GetComponent<Rigidbody> ();

		playerHp = player.GetComponent<Hitpoints> ();

		// Gravity stays off while flying; GameOver turns it on so the craft falls.
		playerRb.useGravity = false;

		currentWave = 0;
		gameStartTime = Time.time;
		playerTransform.position = Vector3.up * flightHeight;

		WriteWaveEndInfo (string.Empty);
		GeneralManager.Instance.GameStart();
		// A stored debug key hands the player a named powerup at start through the string
		// overload.
		if (PlayerPrefs.HasKey("DebugStartPowerup")){PowerupPicked(PlayerPrefs.GetString("DebugStartPowerup"));}
		if (SoundManager.Instance != null){
			SoundManager.Instance.PlayAmbient(true);
		}
		if (SoundManager.Instance != null){
			SoundManager.Instance.UpdateVolume();
		}
		if (debugGodMode) {
			player.GetComponent<BoxCollider>().enabled = false;
		}

		// Endless stages show a full progress bar from the start.
		endlessMode = GeneralManager.Instance.isEndlessStage();
		if (endlessMode) {
			wavesProgress.value = 1;
		}

		if (SoundManager.Instance != null){SoundManager.Instance.PlayMusic();} 

		MainosManager.Instance.GameStarted();

		GeneralManager.Instance.ChangeMenu(MenuPhase.Game);
		Debug.Log("GAME STARTS. Wave: " + currentWave);
	}
	void Timescore()
	{
		// Seconds since Start; saved as BestTime when the session ends.
		myTime = Time.time - gameStartTime;
	}

	public bool isSpecialWeaponLoaded()
	{
		return specialWeaponLoaded == specialWeaponMax;
	}
	/// <summary>
	/// Runs the per-frame game flow. Nothing runs while paused. HUD work runs even after game over;
	/// the movement part stops there.
	/// </summary>
	void Update()
	{
		if(isPaused())
			return;

		if(isGodmode && Time.time > godmodeEndsAt)
		{
			ToggleGodmode(false);
		}


		// Shows the arrow when exactly one enemy is listed but it is not the closest pick, for
		// example when it lies beyond firing range so FindClosestEnemy returns null, or a
		// secondary target in front is closer.
		if(getAliveEnemyCount()>0 && myEnemyTargets.Count==1 && myEnemyTargets[0] != FindClosestEnemy())
		{
			directionArrow.gameObject.SetActive(true);
			directionArrow.position = playerTransform.position;
			if(myEnemyTargets[0] != null)
			{
				directionArrow.LookAt(myEnemyTargets[0].transform);
			}
		}
		else
		{
			directionArrow.gameObject.SetActive(false);
		}

		UpdateCrosshair();
		InfoTimer();
		UpdateBulletTime();

		// 1 when the dash is ready, otherwise the share of the cooldown already passed.
		dashSlider.value = DashMeter();

		// While DashSliderEffect is flashing, the fill colour is left to it; otherwise white means
		// the slot holds a dash and cyan means it holds a named powerup.
		if(!dashSliderEffect)
		{
			if(currentPowerupName.Length < 2 || currentPowerupName == string.Empty)
			{
				dashSliderFill.color = Color.white;
			}
			else
			{
				dashSliderFill.color = Color.cyan;
			}
		}

		// After the session ends, a winning craft glides to a halt while a losing one is left to
		// gravity.
		if(gameOver)
		{
			if(playerWon)
			{
				playerRb.velocity = Vector3.Lerp(playerRb.velocity, Vector3.zero, Time.deltaTime * 2);
			}

			ObjectPooler.current.DrawShield(Vector3.zero,false);
			return;
		}

		// Hitpoints below 1 spend the extra life if there is one; otherwise the game ends. Either
		// way the rest of this frame is skipped.
		if(playerHp.hp<1)
		{
			if(extraLives>0)
			{
				Debug.Log("EXTRA LIFE!");
				ObjectPooler.current.Write("EXTRA LIFE\nUSED!", null, 2);
				extraLives = 0;
				playerHp.Reset();
			}
			else
			{
				GameOver();
			}
			return;
		}


		ObjectPooler.current.DrawShield(getPlayerPos(), isShieldActive());

		SpawnPowerup();

		Timescore();

		rotDir = 0;
		// Steering input is ignored while the boundary is pushing the player back, because
		// MovePlayer then owns wantedVelo.
		if(!crossedTheLine)
		{	
			// Holding both sides only advances bothPressedTimer and gives no turn.
			if(Both())
			{
				bothPressedTimer += Time.deltaTime;
			}
			else
			{
				bothPressedTimer = 0;
				if(Left())
				{
					rotDir = -1;
				}
				else if(Right())
				{
					rotDir = 1;
				}

				// While turning, speedDamping climbs toward 4 and turnRateFactor toward 1.05. The
				// larger speedDamping lengthens the SmoothDamp time below, so speed settles more
				// slowly in a turn, while turnRateFactor raises the turn rate. Releasing snaps them
				// back to 1 and 0.55.
				if(rotDir!=0)
				{
					speedDamping = Mathf.Lerp(speedDamping, 4, Time.deltaTime * speedDamping);
					turnRateFactor = Mathf.Lerp(turnRateFactor, 1.05f, Time.deltaTime * 3 * turnRateFactor);
				}
				else
				{
					speedDamping = 1;
					turnRateFactor = 0.55f;
				}

				// Target velocity follows the nose at playerSpeed, e.g. 60 units per second.
				wantedVelo = playerTransform.forward * playerSpeed;

				// Re-aims the craft along its current forward with world up, which clears any
				// roll.
				if(Input.GetAxis("Horizontal")!=0 || Input.GetAxis("Vertical")!=0)
				{
					Quaternion newRotation = Quaternion.LookRotation(wantedVelo, Vector3.up);
					playerTransform.rotation = newRotation;
				}
			}



			// A turn is skipped while a dash is pending. Amok or stopped doubles the turn rate
			// passed to PlayerSteer.
			if(rotDir != 0 && !doDash)
			{
				friction = Mathf.Lerp(friction, 0.4f, Time.deltaTime * 7);
				float amokMult = 1;
				if(amok || stopped)
				{
					amokMult = 2;
				}
				if(!gameOver && gameStarted)
					playerSteer.Steer(rotDir,  rotSpeed * turnRateFactor * amokMult);
			}
			else
			{
				friction = Mathf.Lerp(friction, 5, Time.deltaTime * 3);
			}

		}

		// Runs after steering, so a double tap that triggers a dash is carried out further down in
		// this same frame.
		DoubleTap();


		// Amok and stopped replace the normal smoothed velocity. SmoothDamp time is speedDamping /
		// acceleration, e.g. 1 / 4.7 ≈ 0.21 s when flying straight.
		if(!amok && !stopped)
		{
			playerRb.velocity = Vector3.SmoothDamp (playerRb.velocity, wantedVelo,  ref velocity, 1/acceleration * speedDamping);
		}
		if(amok)
		{
			playerRb.velocity = playerTransform.forward * 200;
		}
		if(stopped)
		{
			ShakeCamera();
			playerRb.velocity = Vector3.Lerp(playerRb.velocity, Vector3.zero, Time.deltaTime * 5);
		}

		// The dash is an instant jump of dashLength (80) units along the nose, not a burst of
		// speed.
		if(doDash)
		{
			if (SoundManager.Instance != null){
				SoundManager.Instance.Dash();
			}

			Vector3 newPos = getPlayerPos() + getPlayerTransform().forward * dashLength;
			getPlayerTransform().position = newPos;

			dashTimeLeft = dashDuration;
			doDash = false;
		}


		// The slot icon and text are hidden only when nothing is held and the dash is still
		// cooling down.
		if(!powerupPicked && !DashReady())
		{
			iCurrPowerup.enabled = false;
			tCurrPowerup.enabled = false;
		}
		else
		{
			iCurrPowerup.enabled = true;
			tCurrPowerup.enabled = true;
		}
	}

	/// <summary>
	/// Boundary centre and radius, kept so other code can read them back.
	/// </summary>
	Vector3 currentOrigo;
	float currentBorderRadius;
	/// <summary>
	/// Set when repeated boundary crossings kill the player; GameOver then picks the Shrinken
	/// border animation.
	/// </summary>
	bool killedByBorder;
	public void setCurrentOrigo(Vector3 trg)
	{
		currentOrigo = trg;
	}
	public Vector3 getCurrentOrigo()
	{
		return currentOrigo;
	}
	public float getCurrentBorderRadius()
	{
		return currentBorderRadius;
	}


	float timeBeyondBorder;
	int timesLineCrossed;
	bool crossedTheLine;

	/// <summary>
	/// Keeps the player within dist of fromOrigo, using squared distances. Example: dist 300 gives
	/// 90000, and a player 310 away gives 96100, which is outside. Outside, the first frame of each
	/// crossing vignettes, shakes, explodes and counts it; the third crossing deals 99 damage. Each
	/// outside frame then steers the player back toward the centre, and with applyDamage time
	/// outside accrues, dealing 1 damage per frame once it passes 2 seconds. Before waves start or
	/// after a wave ends nothing is checked.
	/// </summary>
	public void CheckPlayerDistance(Vector3 fromOrigo, float dist, bool applyDamage)
	{
		if(waveEnded || !wavesStarted)
		{
			crossedTheLine = false;
			return;
		}

		currentBorderRadius = dist;

		// Points from the player to the centre, so it is the way back in.
		Vector3 tPosFlat = fromOrigo-playerTransform.position;
		float targetDist = tPosFlat.sqrMagnitude;

		float sqrDist = dist*dist;

		if(targetDist > sqrDist)
		{
			if(!crossedTheLine)
			{
				Vignette (0.34f);
				timesLineCrossed++;
				// Reaching maxTimesLineCanBeCrossed (3) crossings deals 99 damage; WaveDone resets
				// the count.
				if(timesLineCrossed>=maxTimesLineCanBeCrossed)
				{
					killedByBorder = true;
					HurtPlayer (99);
				}

				if (SoundManager.Instance != null){
					SoundManager.Instance.BorderHit();
				}

				ObjectPooler.current.Explode(getPlayerPos());
				ObjectPooler.current.Debris(getPlayerPos());
				ShakeCamera();
			}
			if(applyDamage)
			{
				timeBeyondBorder += Time.deltaTime;
				ObjectPooler.current.Flash(getPlayerPos());
				if(timeBeyondBorder > borderKillTreshold)
				{
					HurtPlayer (1);
				}

				crossedTheLine = true;
				MovePlayer(tPosFlat);
			}
			else
			{
				crossedTheLine = true;
				MovePlayer(tPosFlat);
			}
		}
		else
		{
			// Inside again, time outside drains at a fifth of real rate: 2 seconds outside takes
			// 10 seconds inside to clear.
			if(timeBeyondBorder > 0)
			{
				timeBeyondBorder -= Time.deltaTime * 0.2f;
			}
			else
			{
				timeBeyondBorder = 0;
			}
			crossedTheLine = false;
		}
	}

	/// <summary>
	/// Turns the craft toward dir gradually and sets wantedVelo to dir itself. Its length is not
	/// normalised, so a player 310 units from the centre is pushed at up to 310 units per second.
	/// </summary>
	public void MovePlayer(Vector3 dir)
	{
		dir.y = 0;
		Quaternion newRot = Quaternion.LookRotation(dir, Vector3.up);
		playerTransform.rotation = Quaternion.Slerp(playerTransform.rotation, newRot, Time.deltaTime * 5);
		wantedVelo = dir;
	}

	public void HurtPlayer(int damage)
	{
		playerHp.GotHit(damage, "HurtPlayer");
	}
	public Vector3 getPlayerVelocity()
	{
		return playerRb.velocity;
	}

	public void ShakeCamera()
	{
		cameraShake.ShakeMe(2.8f, 0.4f);
	}
	float speedDamping = 1;
	float turnRateFactor = 1;
	#region SPECIAL
	public void LoadSpecialWeapon()
	{
		specialWeaponLoaded = specialWeaponMax;
	}
	#endregion

	float friction = 5;
	public SleekUserSettings cameraPostProcess;
	float lastBlink = 0;
	bool renderOn;

	float nextTouchTime;
	int touchCounter;
	float doubleTouchMaxDelay = 0.2f;

	/// <summary>
	/// Counts taps within doubleTouchMaxDelay (0.2 s) of each other and calls UsePowerup on the
	/// second. Example: taps at 5.00 and 5.15 s give touchCount 2 and fire. A tap at 5.30 instead
	/// finds the window gone; once nothing is held the count resets and that tap starts over at 1.
	/// </summary>
	void DoubleTap()
	{
		if(paused)
		{
			// Zero lets the first unpaused frame with nothing held reset the counter.
			nextTouchTime = 0;
			return;
		}

		// With nothing held and the window passed, the window reopens as infinite so the next
		// first tap is counted.
		if(Input.touchCount < 1 || !Input.GetMouseButton(0))
		{
			if(Time.time > nextTouchTime)
			{
				nextTouchTime = float.PositiveInfinity;
				touchCounter = 0;
			}
		}

		// A mouse press qualifies at any time, but it is counted only while the window is open.
		if((Time.time < nextTouchTime && Input.touchCount==1 && Input.GetTouch(0).phase == TouchPhase.Began) 
			|| ((Input.GetMouseButtonDown(0))))
		{
			if(Time.time < nextTouchTime)
			{
				touchCounter++;
				nextTouchTime = Time.time + doubleTouchMaxDelay;
			}

			if(touchCounter==2)
			{
				nextTouchTime = float.PositiveInfinity;
				touchCounter = 0;
				UsePowerup();
			}
		}
	}


	float borderKillTreshold = 2;
	int maxTimesLineCanBeCrossed = 3;


	float vignetteDuration = 0.34f;
	float blinkRate = 0.04f;
	/// <summary>
	/// Stores the duration for DoVignette, which shows the vignette for that long; without
	/// post-processing assigned nothing runs.
	/// </summary>
	public void Vignette(float setVignetteDuration)
	{
		vignetteDuration = setVignetteDuration;
		if(cameraPostProcess != null)
		{
			StartCoroutine(DoVignette());
		}
	}
	/// <summary>
	/// Flips the vignette on or off at most once every blinkRate (0.04) seconds.
	/// </summary>
	void BlinkVignette()
	{
		if(Time.time > blinkRate + lastBlink)
		{
			if(renderOn)
			{
				renderOn = false;
				cameraPostProcess.SetVignette(renderOn);
			}
			else
			{
				renderOn = true;
				cameraPostProcess.SetVignette(renderOn);
			}
			lastBlink = Time.time;
		}
	}


	/// <summary>
	/// Shield tier, -1 when no shield is running.
	/// </summary>
	int shieldType = -1;
	float shieldEndsAt;
	public bool isShieldActive()
	{
		// A pending dash also counts as shielded.
		if(Time.time < shieldEndsAt || doDash)
		{
			return true;
		}

		return false;
	}
	public int getActiveShieldType()
	{
		if(isShieldActive())
		{
			return shieldType;
		}
		return -1;
	}

	/// <summary>
	/// Only a longer end time replaces the current one. Tier is duration / 2 truncated: 2, 4 and 6
	/// seconds give tiers 1, 2 and 3. Godmode is granted for the same time.
	/// </summary>
	public void ActivateShield(float duration)
	{
		if(Time.time + duration > shieldEndsAt)
		{
			shieldEndsAt = Time.time + duration;
			shieldType = (int)(duration / 2f);
			AddGodmode(duration);
		}
	}

	/// <summary>
	/// Two-finger steering with fingers on opposite screen halves. The vertical gap sets strength:
	/// |dy| / 480 clamped to 0.1..1, so 240 px gives 0.5. Gaps of 80 px or less, or both fingers on
	/// one side, give no turn. The left finger lower than the right turns -1.
	/// </summary>
	void ReverseSteering()
	{
		if(Input.touchCount < 2)
			return;
		
		Touch touch1 = Input.touches[0];
		Touch touch2 = Input.touches[1];	
	
		float distance = touch1.position.y - touch2.position.y;

		float mult = Mathf.Abs(distance) / maxFingerDistance;
		mult = Mathf.Clamp(mult, 0.1f , 1);
		if(Mathf.Abs(distance) > minFingerDistance)
		{
			if(touch1.position.x < Screen.width/2 && touch2.position.x > Screen.width/2)
			{
			
				if(touch1.position.y < touch2.position.y)
				{
					rotDir = -1 * mult;
				}
				else if(touch1.position.y > touch2.position.y)
				{
					rotDir = 1 * mult;
				}
				else
				{
					rotDir = 0;
				}
			}
			else if(touch1.position.x > Screen.width/2 && touch2.position.x < Screen.width/2)
			{
				if(touch1.position.y < touch2.position.y)
				{
					rotDir = 1 * mult;
				}
				else if(touch1.position.y > touch2.position.y)
				{
					rotDir = -1 * mult;
				}
				else
				{
					rotDir = 0;
				}
			}
			else
			{
		
				rotDir = 0;
			}
		}
		else
		{
			rotDir = 0;
		}
	}

	/// <summary>
	/// True for two touches on opposite halves, or when Left and Right are both true.
	/// </summary>
	bool Both()
	{
		if(Input.touchCount == 2)
		{
			if(Input.GetTouch(0).position.x < Screen.width/2 && Input.GetTouch(1).position.x > Screen.width/2 ||
				Input.GetTouch(0).position.x > Screen.width/2 && Input.GetTouch(1).position.x < Screen.width/2)
			{
				return true;
			}
		}

		if(Left() && Right())
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Keys A or Left Arrow, a single touch, or a held mouse on the left half. Input exactly at the
	/// centre counts for neither side.
	/// </summary>
	bool Left()
	{
		if(Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow) || 
			(Input.touchCount == 1 && Input.GetTouch(0).position.x < Screen.width/2) || 
			(Input.GetMouseButton(0) && Input.mousePosition.x < Screen.width/2))
		{
			return true;
		}
		return false;
	}
	bool Right()
	{
		if(Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow) ||
			(Input.touchCount == 1 && Input.GetTouch(0).position.x > Screen.width/2) || 
			(Input.GetMouseButton(0) && Input.mousePosition.x > Screen.width/2))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Coroutine; turns the vignette off after vignetteDuration seconds.
	/// </summary>
	IEnumerator DoVignette()
	{
		cameraPostProcess.SetVignette(true);
		yield return new WaitForSeconds(vignetteDuration);
		cameraPostProcess.SetVignette(false);
	}

	/// <summary>
	/// Waves in the stage; it is used only to compute the progress bar fraction.
	/// </summary>
	int totalWaves = 10;
	bool waveEnded;
	bool wavesStarted;
	float waveStartTime;
	float waveCompletionTime;
	public void SetTotalWaves(int count)
	{
		totalWaves = count;
	}
	/// <summary>
	/// Marks waves as started, which enables boundary checks and the crosshair, and timestamps the
	/// wave.
	/// </summary>
	public void SetCurrentWave(int mones)
	{
		wavesStarted = true;
		currentWave = mones;
		waveStartTime = Time.time;

		if (SoundManager.Instance != null){
			SoundManager.Instance.WaveStarts();
		}

		if (MainosManager.Instance != null){
			MainosManager.Instance.DestroyBanner();
		}
	}
	public int getCurrentWave()
	{
		return currentWave;
	}

	/// <summary>
	/// Ends the session as a win. The gameOver guard makes this and GameOver mutually exclusive:
	/// whichever runs first wins. Bullets and pickups are cleared, best time and wave are saved if
	/// beaten, and the stage unlock check runs.
	/// </summary>
	public void StageClear()
	{
		if(gameOver)
		{
			return;
		}
		gameOver = true;

		iCurrPowerup.enabled = false;
		tCurrPowerup.text = string.Empty;

		playerWon = true;

		DestroyAllBullets();

		RemoveAllExtras();
		GeneralManager.Instance.GameOver();

		if (SoundManager.Instance != null){
			SoundManager.Instance.PlayAmbient(false);
		}
		ObjectPooler.current.DeactivateMarkers();

		if(myTime > PlayerPrefs.GetFloat("BestTime"))
		{
			PlayerPrefs.SetFloat("BestTime",myTime);
		}

		if(currentWave > PlayerPrefs.GetInt ("BestWave"))
		{
			PlayerPrefs.SetInt("BestWave",currentWave);
		}

		CheckStageUnlock();

		ReportAchievement("YOUR_STAGE_CLEAR_ACHIEVEMENT_ID");
	}
	/// <summary>
	/// Ends the session as a loss: hides the HUD, clears the held powerup, lets the craft fall,
	/// saves records, sends an analytics event and score, then kills the remaining enemies one by
	/// one.
	/// </summary>
	private void GameOver()
	{
		if(gameOver)
		{
			return;
		}

		gameOver = true;
		iCurrPowerup.enabled = false;
		tCurrPowerup.text = string.Empty;
		HUDPanel.SetActive(false);

		if (MainosManager.Instance != null){
			MainosManager.Instance.RequestBanner();
		}

		GeneralManager.Instance.GameOver();

		// Border animation depends on whether the boundary caused the death.
		if(killedByBorder)
		{
			borders.Shrinken();
		}
		else
		{
			borders.TaaksePoistu();
		}
		WriteWaveEndInfo(string.Empty);

		if (SoundManager.Instance != null){
			SoundManager.Instance.PlayAmbient(false);
		}

		DestroyAllBullets();

		GeneralManager.Instance.DeactivateAllPowerups();
		currentPowerupName = string.Empty;

		// With gravity on and no steering, the craft drops.
		playerRb.useGravity = true;

		ObjectPooler.current.DeactivateMarkers();

		if(myTime > PlayerPrefs.GetFloat("BestTime"))
		{
			PlayerPrefs.SetFloat("BestTime",myTime);
		}

		if(currentWave > PlayerPrefs.GetInt ("BestWave"))
		{
			PlayerPrefs.SetInt("BestWave",currentWave);
		}

		/// Send the event with custom parameters.
		var eventParameters = new Dictionary<string, object>{
			{"Stage", GeneralManager.Instance.getStageName(GeneralManager.Instance.getCurrentStageIndex())},{"Wave", currentWave},{"Time", Mathf.Floor(myTime)},{"Vehicle", GeneralManager.Instance.getHeliName()}
		};

		UnityEngine.Analytics.Analytics.CustomEvent("GameOver", eventParameters);


		if(GPManager.Instance != null)
		{
			GPManager.Instance.ReportScore("YOUR_LEADERBOARD_ID", currentWave);
		}
	

		CheckStageUnlock();
		RemoveAllExtras();
		StartCoroutine(KillAllEnemies());
	}

	public bool isEndless()
	{
		return endlessMode;
	}

	/// <summary>
	/// Acts only on a win. survivedWave is computed only for the log.
	/// </summary>
	private void CheckStageUnlock()
	{
		int survivedWave = 99;
		if(playerWon)
			survivedWave = currentWave;
		else
			survivedWave = currentWave-1;

		if(playerWon)
		{
			Debug.Log("Survived wave: " + survivedWave);
			PlayerPrefs.SetInt("StageWasCompleted", 1);
			GeneralManager.Instance.StageCompleted();
			if(!GeneralManager.Instance.isFinalStage())
			{
				Debug.Log("Now unlocking next stage!");
				// The already-unlocked check has to come before UnlockNextStage; run afterwards it
				// would always find the next stage unlocked.
				if(!GeneralManager.Instance.isNextAlreadyUnlocked())
				{
					PlayerPrefs.SetInt("StageWasUnlocked", 1);
				}
				GeneralManager.Instance.UnlockNextStage();
			}
		}
	}

	float powerupSpawnRate = 9f;
	float nextPowerupPossibleAt = 9f;
	int powerupDistance = 100;

	/// <summary>
	/// Places a pooled powerup somewhere within powerupDistance (100) units of the player at flight
	/// height, at most once every powerupSpawnRate (9) seconds. With no pooled object free, the
	/// timer is not reset, so the spawn is tried again next frame.
	/// </summary>
	public void SpawnPowerup()
	{
		if(debugGodMode)
			return;

		if(Time.time < nextPowerupPossibleAt || GeneralManager.Instance.powerupPool.Count < 1)
		{
			return;
		}
			
		Vector2 spawn = UnityEngine.Random.insideUnitCircle * powerupDistance;
		Vector3 spawnPos = getPlayerPos() + new Vector3(spawn.x, 0, spawn.y);
		spawnPos.y = flightHeight;

		GameObject pUp = ObjectPooler.current.GetPooledPowerup();

		if(pUp!=null)
		{
			ObjectPooler.current.Birth(spawnPos);
			pUp.transform.position = spawnPos;

			pUp.SetActive(true);
		}
		else
		{
			return;
		}

		nextPowerupPossibleAt = Time.time + powerupSpawnRate;
	}
	bool powerupPicked;
	int powerupsPickedThisRound;
	/// <summary>
	/// Pickup from the world. It resets the spawn timer, makes the dash ready at once, asks
	/// GeneralManager which powerup comes next and loads it into the slot. Every pool entry with
	/// that name is marked picked, then the slot and title flash.
	/// </summary>
	public void PowerupPicked(Vector3 pos)
	{
		if(GeneralManager.Instance.powerupPool.Count<1)
		{
			Debug.Log("ERROR: no powerupPool available");
			return;
		}
		
		powerupPicked = true;
		// Zero puts nextDash in the past, so DashReady is true straight away.
		nextDash = 0;
		//Next powerup available at
		nextPowerupPossibleAt = Time.time + powerupSpawnRate;

		powerupsPickedThisRound++;


		ObjectPooler.current.Picked(pos);

		string name = "?";
		PowerupData nextData = GeneralManager.Instance.GetNextPowerup();
		name = nextData.myName;

		foreach(PowerupData data in GeneralManager.Instance.powerupPool)
		{
			if(data.myName == name)
			{
				data.Picked();
				currentPowerupName = name;
				tDashTitle.text = currentPowerupName;
				if(name.Length > 1)
				{
					iCurrPowerup.sprite = GeneralManager.Instance.getPowerupIcon(name);
				}
				if (SoundManager.Instance != null){
					SoundManager.Instance.Announce(GeneralManager.Instance.getPowerupAudio(name));
				}
				AutoPowerupSettings();
			}
		}

		tCurrPowerup.text = currentPowerupName + "\nREADY";
		StartCoroutine("DashSliderEffect");
		StartCoroutine("PowerupInfoEffect");
	}

	/// <summary>
	/// Loads a named powerup without the pickup effects. Spawn timer, dash cooldown and flashing
	/// are left as they are; a name not in the pool leaves the slot unchanged.
	/// </summary>
	public void PowerupPicked(string manualSelected)
	{
		if(GeneralManager.Instance.powerupPool.Count<1)
		{
			Debug.Log("ERROR: no powerupPool available");
			return;
		}

		Debug.Log("PowerupPicked: " + manualSelected);
		string name = manualSelected;
		powerupPicked = true;

		foreach(PowerupData data in GeneralManager.Instance.powerupPool)
		{
			if(data.myName == name)
			{
				data.Picked();
				currentPowerupName = name;
				if(name.Length > 1)
				{
					iCurrPowerup.sprite = GeneralManager.Instance.getPowerupIcon(name);
					tDashTitle.text = currentPowerupName;
					if (SoundManager.Instance != null){
						SoundManager.Instance.Announce(GeneralManager.Instance.getPowerupAudio(name));
					}
				}
				AutoPowerupSettings();
			}
		}

		tCurrPowerup.text = currentPowerupName + "\nREADY";
	}

	void AutoPowerupSettings()
	{

	}

	/// <summary>
	/// Starts a dash only when ready. It sets a 2 s cooldown and godmode for dashDuration + 0.3 =
	/// 0.395 s; Update performs the jump.
	/// </summary>
	void Dash()
	{
		if(DashReady())
		{
			nextDash = Time.time + dashCooldown;
			doDash = true;
			AddGodmode(dashDuration + 0.3f);

			ObjectPooler.current.DebugTrail(getPlayerTransform());
		}
	}

	bool DashReady()
	{
		// Ready once the cooldown has passed and no dash is pending.
		return (!doDash && (Time.time > nextDash));
	}
	public void WavesProgressValueChangeCheck()
	{
		StartCoroutine("WavesProgressSliderEffect");
	}
	/// <summary>
	/// Alternates cyan and white 19 times, 0.08 s apart (about 1.5 s), then leaves the icon cyan if
	/// a powerup is still held.
	/// </summary>
	IEnumerator PowerupInfoEffect()
	{
		Color[] colors = {Color.cyan, Color.white};
		int n = 0;

		for(int i=0; i<19; i++)
		{
			if(n>=colors.Length)
				n=0;

			iCurrPowerup.color = colors[n];
			tCurrPowerup.color = colors[n];
			n++;
			yield return new WaitForSeconds(0.08f);
		}

		if(powerupPicked)
		{
			iCurrPowerup.color = Color.cyan;
		}
		else
		{
			iCurrPowerup.color = Color.white;
		}

		tCurrPowerup.color = Color.white;
	}
	/// <summary>
	/// True while DashSliderEffect runs, so Update leaves the fill colour alone.
	/// </summary>
	bool dashSliderEffect;
	public Slider wavesProgress;
	Image wavesProgressFill;
	public Slider dashSlider;
	Image dashSliderFill;
	/// <summary>
	/// Same flashing rhythm as PowerupInfoEffect, on the dash slider fill.
	/// </summary>
	IEnumerator DashSliderEffect()
	{
		Color[] colors = {Color.cyan, Color.white};
		int n = 0;
		dashSliderEffect = true;
		for(int i=0; i<19; i++)
		{
			if(n>=colors.Length)
				n=0;
			
			dashSliderFill.color = colors[n];
			
			n++;
			yield return new WaitForSeconds(0.08f);
		}
		dashSliderEffect = false;
	}

	/// <summary>
	/// Flashes the progress fill cyan and magenta 23 times (about 1.8 s) on every slider value
	/// change, then sets it white.
	/// </summary>
	IEnumerator WavesProgressSliderEffect()
	{
		Color[] colors = {Color.cyan, Color.magenta};
		int n = 0;
		for(int i=0; i<23; i++)
		{
			if(n>=colors.Length)
				n=0;
		
			wavesProgressFill.color = colors[n];
			
			n++;
			yield return new WaitForSeconds(0.08f);
		}
		wavesProgressFill.color = Color.white;
	}
	float nextDash;
	float dashCooldown = 2f;
	/// <summary>
	/// Fraction of the cooldown passed. Example: cooldown 2 with nextDash 1.5 s away gives (2 -
	/// 1.5) / 2 = 0.25.
	/// </summary>
	float DashMeter()
	{
		if(DashReady())
		{
			return 1;
		}
	
		return  (dashCooldown - (nextDash-Time.time)) / dashCooldown;
		
	}

	/// <summary>
	/// Starts as "?", whose length of 1 makes UsePowerup treat the slot as a plain dash.
	/// </summary>
	string currentPowerupName = "?";
	/// <summary>
	/// Uses the slot: the dash icon and title come back and the tutorial counter rises. A name
	/// shorter than 2 characters dashes. Otherwise every matching pool entry is activated, its
	/// effect applied and the name cleared, and the dash cooldown starts so no dash follows at
	/// once. A name with no match falls back to a dash.
	/// </summary>
	public void UsePowerup()
	{	
		iCurrPowerup.color = Color.white;
		powerupPicked = false;
		tDashTitle.text = "DASH";
		iCurrPowerup.sprite = GeneralManager.Instance.getDashIcon();

		//Tutorial meter
		int usedCount = PlayerPrefs.GetInt("TutorialCount");
		usedCount++;
		PlayerPrefs.SetInt("TutorialCount", usedCount);
		itemGuide.gameObject.SetActive(false);

		if(currentPowerupName.Length < 2 || currentPowerupName == string.Empty)
		{
			Dash();
			return;
		}

		bool found = false;
		foreach(PowerupData data in GeneralManager.Instance.powerupPool)
		{
			if(data.myName == currentPowerupName)
			{
				found = true;
				data.Activate();
				PowerupSettings(currentPowerupName);
				currentPowerupName = string.Empty;
				nextDash = Time.time + dashCooldown;
				if(SoundManager.Instance)
				{
					SoundManager.Instance.PowerupActivated();
				}
			}
		}

		tCurrPowerup.text = "DASH";

		if(!found)
		{
			Dash();
		}
	}
	/// <summary>
	/// Maps a powerup name to its effect. Shields last 2, 4 or 6 seconds and SLOWMO asks for 4
	/// seconds of bullet time. A name not listed does nothing.
	/// </summary>
	private void PowerupSettings(string nameKey)
	{
		Debug.Log("Attempt to use powerup: " + nameKey);

		if(nameKey == "SHIELD")
		{
			ActivateShield(2);
		}
		else if(nameKey == "SUPER SHIELD")
		{
			ActivateShield(4);
		}
		else if(nameKey == "HYPER SHIELD")
		{
			ActivateShield(6);
		}
		else if(nameKey == "SMART BOMB")
		{
			ObjectPooler.current.SmartBomb(playerTransform.position);
		}
		else if(nameKey == "180")
		{
			ObjectPooler.current.OneEighty(playerTransform);
		}
		else if(nameKey == "360")
		{
			ObjectPooler.current.ThreeSixty(playerTransform);
		}
		else if(nameKey == "STASIS")
		{
			FreezeAllEnemies(true);
		}
		else if(nameKey == "LASER 360")
		{
			ObjectPooler.current.LaserSword(playerTransform.position);
		}
		else if(nameKey == "SLOWMO")
		{
			BulletTime(4);
		}
		else if(nameKey == "SUPER SHOT")
		{
			ObjectPooler.current.SuperShot(playerTransform);
		}
		else if(nameKey == "HYPER SHOT")
		{
			ObjectPooler.current.HyperShot(playerTransform);
		}
		else if(nameKey == "AMOK")
		{
			ObjectPooler.current.Amok(playerTransform.position);
		}
		else if(nameKey == "HYPERBOLE")
		{
			ObjectPooler.current.Hyperbole(playerTransform.position);
		}
		else if(nameKey == "BIG GUN")
		{
			ObjectPooler.current.BigGun(playerTransform);
		}
		else if(nameKey == "DOPPELGANGER")
		{
			ObjectPooler.current.Doppelganger(playerTransform);
		}
		else if(nameKey == "SWARM")
		{
			Instantiate(ObjectPooler.current.satellites);
		}
		else if(nameKey == "PLASMA HOUND")
		{
			Instantiate(ObjectPooler.current.wreckingBall, getPlayerPos() - getPlayerTransform().forward * 45, Quaternion.identity);
		}
		else if(nameKey == "GRID")
		{
			Instantiate(ObjectPooler.current.grid, getPlayerPos(), Quaternion.identity);
		}
		else if(nameKey == "MISSILES")
		{
			LaunchToAllTargets();
		}
		else if(nameKey == "ROW")
		{
			Instantiate(ObjectPooler.current.multiBullet, getPlayerPos(), Quaternion.LookRotation(getPlayerTransform().right));
			Instantiate(ObjectPooler.current.multiBullet, getPlayerPos(), Quaternion.LookRotation(-getPlayerTransform().right));
		}
		else if(nameKey == "BLADE")
		{
			Instantiate(ObjectPooler.current.blade, getPlayerPos(), Quaternion.identity);
		}
		else if(nameKey == "CLEANSE")
		{
			ObjectPooler.current.GetBigOne(getPlayerPos());
			DestroyAllBullets();
		}
		else if(nameKey == "HEAVY FIRE")
		{
			Instantiate(ObjectPooler.current.heavyFire, getPlayerPos(), getPlayerTransform().rotation);
		}
		else if(nameKey == "NUKE BOMBER")
		{
			Instantiate(ObjectPooler.current.nukeBomber, getPlayerPos(), getPlayerTransform().rotation);
		}
	}

	Transform backupTarget;
	/// <summary>
	/// Moves the helper back to 500 units above the player before handing it out.
	/// </summary>
	public Transform getBackupTarget()
	{
		backupTarget.position = player.transform.position + Vector3.up * 500;


		return backupTarget;
	}
	void RuntimePowerupSettings()
	{
	}

	/// <summary>
	/// Fills the end panel for a win or a loss and swaps it in for the HUD.
	/// </summary>
	public void GameOverInfo()
	{
		if(playerWon)
		{
			gameOverText.text = "MISSION\nCOMPLETED";
			gameOverSubText.text = string.Empty;
			retryText.text = string.Empty;

			if (SoundManager.Instance != null){SoundManager.Instance.StageClear(); };
		}
		else
		{
			gameOverText.text = "GAME OVER";
			gameOverSubText.text = "WAVE " + currentWave;
			retryText.text = "RETRY?";

			if (SoundManager.Instance != null){SoundManager.Instance.GameOver();} 
		}

		HUDPanel.SetActive(false);
		gameOverPanel.SetActive(true);
	}


	/// <summary>
	/// After a loss the camera stops following. After a win it eases toward 20 units above flight
	/// height.
	/// </summary>
	public void LateUpdate()
	{
		if(gameOver && !playerWon)
		{
			return;
		}

		wantedCameraPos = playerTransform.position;
		if(playerWon)
		{
			wantedCameraPos.y = flightHeight + 20;
			mainCamRoot.position = Vector3.Lerp (mainCamRoot.position, wantedCameraPos, Time.deltaTime);
		}
		else
		{
			// For the first 5% of the cooldown (0.1 s of 2) after a dash or powerup use, the
			// camera smooths onto the jumped position; otherwise it snaps. Example: dash at t=10
			// sets nextDash 12, so smoothing lasts until 10.1.
			if(Time.time < nextDash - dashCooldown * 0.95f)
			{
				wantedCameraPos.y = flightHeight;
				mainCamRoot.position = Vector3.SmoothDamp(mainCamRoot.position, wantedCameraPos, ref cameraVelocity, 0.05f);
			}
			else
			{
				wantedCameraPos.y = flightHeight;
				mainCamRoot.position = wantedCameraPos;

			}
		}

	}
	Vector3 cameraVelocity = Vector3.zero;
	#region Homing Missile
			

	/// <summary>
	/// Lock-on targets for missiles, capped at maxTargets.
	/// </summary>
	public List<GameObject> myTargets = new List<GameObject>();

	float defaultTimer = 2;

	/// <summary>
	/// Enemies alive in the wave; its count is the alive enemy count.
	/// </summary>
	[SerializeField]
	public List<GameObject> myEnemyTargets = new List<GameObject>();
	public List<GameObject> mySecondaryTargets = new List<GameObject>();


	/// <summary>
	/// Takes a pooled missile locked on the target, places it at start pointing straight up and
	/// activates it; when the pool is empty or the game is over, nothing is fired.
	/// </summary>
	void HomingMissile(Vector3 start, Transform lockOnTarget)
	{
		if(gameOver)
		{
			return;
		}

		GameObject pBullet = ObjectPooler.current.GetHomingMissile(lockOnTarget);

		if(pBullet == null)
		{
			
			return;
		}
		pBullet.transform.position = start;

		pBullet.transform.rotation = Quaternion.LookRotation(Vector3.up);
		pBullet.SetActive(true);
		ObjectPooler.current.Flash(start);
	}


	#endregion

	#region Enemy targeting
	Vector3 targetLocation = Vector3.zero;
	bool targetFound;
	/// <summary>
	/// Nearest enemy or secondary target in front of the player (positive dot product with forward)
	/// and within firing range. The chosen position is stored for the crosshair. If the nearest is
	/// inactive the result is null; the next nearest is not tried.
	/// </summary>
	public GameObject FindClosestEnemyFront()
	{
		// With minDist 0 the lower bound admits every distance.
		float minDist = 0;
		GameObject returnTarget = null;
		float sqrDistToClosestEnemy = Mathf.Infinity;

		foreach(GameObject enemy in myEnemyTargets)
		{

			Vector3 directionToTarget = enemy.transform.position - playerTransform.position;


			if(Vector3.Dot(playerTransform.forward, directionToTarget)>0)
			{
				float sqrDistanceToEnemy = directionToTarget.sqrMagnitude;

				if (sqrDistanceToEnemy < sqrDistToClosestEnemy 
					&& sqrDistanceToEnemy >= minDist 
					&& sqrDistanceToEnemy <= playerFiringRange )
				{
					returnTarget = enemy;

					sqrDistToClosestEnemy = sqrDistanceToEnemy;
				}
			}
		}

		if(mySecondaryTargets.Count>0)
		{
			foreach(GameObject second in mySecondaryTargets)
			{
				Vector3 directionToTarget = second.transform.position - playerTransform.position;
				
				
				if(Vector3.Dot(playerTransform.forward, directionToTarget)>0)
				{
					float sqrDistanceToEnemy = directionToTarget.sqrMagnitude;
					
					if (sqrDistanceToEnemy < sqrDistToClosestEnemy 
						&& sqrDistanceToEnemy >= minDist 
						&& sqrDistanceToEnemy <= playerFiringRange )
					{
						returnTarget = second;
						
						sqrDistToClosestEnemy = sqrDistanceToEnemy;
					}
				}
			}
		}

		if(returnTarget != null && returnTarget.activeSelf)
		{
			targetLocation = returnTarget.transform.position;
			return returnTarget;
		}
		else
		{
			return null;
		}
	}


	/// <summary>
	/// Like FindClosestEnemyFront, but enemies are taken from any direction; secondary targets
	/// still have to be in front.
	/// </summary>
	public GameObject FindClosestEnemy()
	{
		float minDist = 0;
		GameObject returnTarget = null;
		float sqrDistToClosestEnemy = Mathf.Infinity;
		
		foreach(GameObject enemy in myEnemyTargets)
		{
			
			Vector3 directionToTarget = enemy.transform.position - playerTransform.position;
			float sqrDistanceToEnemy = directionToTarget.sqrMagnitude;
			
			if (sqrDistanceToEnemy < sqrDistToClosestEnemy 
				&& sqrDistanceToEnemy >= minDist 
				&& sqrDistanceToEnemy <= playerFiringRange )
			{
				returnTarget = enemy;
				
				sqrDistToClosestEnemy = sqrDistanceToEnemy;
			}
		}

		if(mySecondaryTargets.Count>0)
		{
			foreach(GameObject second in mySecondaryTargets)
			{
				Vector3 directionToTarget = second.transform.position - playerTransform.position;
				
				
				if(Vector3.Dot(playerTransform.forward, directionToTarget)>0)
				{
					float sqrDistanceToEnemy = directionToTarget.sqrMagnitude;
					
					if (sqrDistanceToEnemy < sqrDistToClosestEnemy 
						&& sqrDistanceToEnemy >= minDist 
						&& sqrDistanceToEnemy <= playerFiringRange )
					{
						returnTarget = second;
						
						sqrDistToClosestEnemy = sqrDistanceToEnemy;
					}
				}
			}
		}
		
		if(returnTarget != null && returnTarget.activeSelf)
		{
			targetLocation = returnTarget.transform.position;
			return returnTarget;
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Nearest enemy to another transform within the player's firing range; secondary targets are
	/// not considered.
	/// </summary>
	public GameObject FindClosestEnemy(Transform origoTransform)
	{
		if(origoTransform == null)
			return null;

		float minDist = 0;
		GameObject returnTarget = null;
		float sqrDistToClosestEnemy = Mathf.Infinity;
		
		foreach(GameObject enemy in myEnemyTargets)
		{
			
			Vector3 directionToTarget = enemy.transform.position - origoTransform.position;
			float sqrDistanceToEnemy = directionToTarget.sqrMagnitude;
			
			if (sqrDistanceToEnemy < sqrDistToClosestEnemy 
				&& sqrDistanceToEnemy >= minDist 
				&& sqrDistanceToEnemy <= playerFiringRange )
			{
				returnTarget = enemy;
				
				sqrDistToClosestEnemy = sqrDistanceToEnemy;
			}
		}

		if(returnTarget != null && returnTarget.activeSelf)
		{
			targetLocation = returnTarget.transform.position;
			return returnTarget;
		}
		else
		{
			return null;
		}
	}


	/// <summary>
	/// Calls Remove on every PowerUp component found in the scene.
	/// </summary>
	void RemoveAllExtras()
	{
		PowerUp[] extras = GameObject.FindObjectsOfType<PowerUp>();

		foreach(PowerUp UP in extras)
		{
			UP.Remove();
		}
	}

	/// <summary>
	/// Deals 999 damage to each enemy, waiting 0.15 s before each one, so 10 enemies take about 1.5
	/// s. It walks a copy, so the list can change during the waits.
	/// </summary>
	public IEnumerator KillAllEnemies()
	{

		List<GameObject> currentTargets;
		currentTargets = new List<GameObject>(myEnemyTargets);

		foreach(GameObject go in currentTargets)
		{
			yield return new WaitForSeconds(0.15f);
			if(go!=null && go.activeSelf && go.GetComponent<Hitpoints>()!=null)
			{
				go.GetComponent<Hitpoints>().GotHit(999, "KillAllEnemies");
			}
		}

	}

	/// <summary>
	/// Passes the stasis state to each active enemy's NPC component, then freezes bullets.
	/// </summary>
	public void FreezeAllEnemies(bool status)
	{
		List<GameObject> currentTargets;
		currentTargets = new List<GameObject>(myEnemyTargets);
		
		foreach(GameObject go in currentTargets)
		{
			if(go!=null && go.activeSelf)
				go.GetComponent<NPC>().Stasis(status);
		}

		FreezeAllBullets();
	}

	/// <summary>
	/// The four Add and Remove methods keep each list free of duplicates.
	/// </summary>
	public void AddSecondaryTarget(GameObject uusi)
	{
		if(!mySecondaryTargets.Contains(uusi))
		{
			mySecondaryTargets.Add(uusi);
		}
	}
	public void RemoveSecondaryTarget(GameObject uusi)
	{
		if(mySecondaryTargets.Contains(uusi))
		{
			mySecondaryTargets.Remove(uusi);
		}
	}

	public void AddEnemyTarget(GameObject uusi)
	{
		if(!myEnemyTargets.Contains(uusi))
		{
			myEnemyTargets.Add(uusi);
		}
	}
	public void RemoveEnemyTarget(GameObject uusi)
	{
		if(myEnemyTargets.Contains(uusi))
		{
			myEnemyTargets.Remove(uusi);
		}
	}

	/// <summary>
	/// Sets targetFound, which decides whether the crosshair tracks the target or the point ahead.
	/// Needs a non-null first entry.
	/// </summary>
	public Transform getEnemyTarget()
	{
		if(myEnemyTargets!=null && myEnemyTargets.Count > 0 && myEnemyTargets[0] != null)
		{
			if(FindClosestEnemy()!=null)
			{
				targetFound = true;
				return FindClosestEnemy().transform;
			}
		}
		targetFound = false;
		return null;
	}
	public Transform getEnemyTargetFront()
	{
		if(myEnemyTargets!=null && myEnemyTargets.Count > 0 && myEnemyTargets[0] != null)
		{
			if(FindClosestEnemyFront()!=null)
			{
				targetFound = true;
				return FindClosestEnemyFront().transform;
			}
		}
		targetFound = false;
		return null;
	}


	/// <summary>
	/// Search from an NPC's position; targetFound is not changed.
	/// </summary>
	public Transform getEnemyTargetForNPC(Transform npc)
	{
		if(myEnemyTargets!=null && myEnemyTargets.Count > 0 && myEnemyTargets[0] != null)
		{
			if(FindClosestEnemy(npc)!=null)
			{
				return FindClosestEnemy(npc).transform;
			}
		}
		return null;
	}
	#endregion


	public void SetMaxTargetCount(int value)
	{
		maxTargets = value;
	}

	public int getMaxTargetCount()
	{
		return maxTargets;
	}
	/// <summary>
	/// Adds a lock-on target while no launch is running. At capacity the oldest is dropped (with 4
	/// held, a fifth evicts the first). All markers are then re-placed, parented to their targets
	/// so they follow them; if the marker pool runs out the loop stops and the missile text is not
	/// updated.
	/// </summary>
	public void AddTarget(GameObject uusi)
	{
		if(launchingBusy || gameOver)
		{
			return;
		}
		if(!myTargets.Contains(uusi))
		{
			if(myTargets.Count>=maxTargets)
			{
				myTargets.RemoveAt(0);
			}
			myTargets.Add(uusi);

			ObjectPooler.current.DeactivateMarkers();

			for(int i=0; i<myTargets.Count; i++)
			{
				GameObject marker = ObjectPooler.current.GetPooledMarker();
				if(marker == null)
				{
					return;
				}
				marker.transform.position = myTargets[i].transform.position;
				marker.transform.parent = myTargets[i].transform;
				marker.SetActive(true);
			}
		}
		UpdateMissileText();
	}
	public void RemoveTarget(GameObject uusi)
	{
		if(myTargets.Contains(uusi))
		{
			myTargets.Remove(uusi);
		}
		UpdateMissileText();
	}
	/// <summary>
	/// Swaps in a fresh list and leaves markers as they are.
	/// </summary>
	public void RemoveAllTargets()
	{
		myTargets = new List<GameObject>();
		UpdateMissileText();
	}



	/// <summary>
	/// Updates the progress bar (wave 3 of 10 shows 0.3), clears bullets and border crossings, and
	/// raises the lifetime wave count, which GeneralManager checks for powerup unlocks.
	/// </summary>
	public void WaveDone()
	{
		Debug.Log("Player survived the wave.");

		timesLineCrossed = 0;
		if(endlessMode || currentWave > totalWaves || totalWaves <= 0)
		{
			wavesProgress.value = 1;
		}
		else
		{
			wavesProgress.value = (float)currentWave/(float)totalWaves;
		}

		doDash = false;

		DestroyAllBullets();

		waveCompletionTime = Time.time - waveStartTime;

		int fullWaveCount = PlayerPrefs.GetInt("CumulativeWaveCount");
		fullWaveCount++;
		PlayerPrefs.SetInt("CumulativeWaveCount", fullWaveCount);

		GeneralManager.Instance.CheckPowerupUnlocks(fullWaveCount);

		if (SoundManager.Instance != null){ SoundManager.Instance.WaveDone();} 

		ObjectPooler.current.GetBigOne(getPlayerPos());
	}


	/// <summary>
	/// Scans every active GameObject for layer 11 and freezes those with BulletMovement.
	/// </summary>
	private void FreezeAllBullets()
	{
		GameObject[] allObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
		
		foreach (GameObject go in allObjects)
		{
			if(go.layer == 11)
			{
				BulletMovement bMovement = go.GetComponent<BulletMovement>();
				if(bMovement != null)
				{
					bMovement.Freeze();
				}
			}
		}
	}

	/// <summary>
	/// Flashes and deactivates every active layer 11 object.
	/// </summary>
	private void DestroyAllBullets()
	{
		GameObject[] allObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
		
		foreach (GameObject go in allObjects)
		{
			if(go.layer == 11)
			{
				ObjectPooler.current.Flash(go.transform.position);
				go.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Visible only between wave start and game over. It eases 9 × deltaTime of the way each frame
	/// toward the target's screen point, or toward 50 units ahead of the player when no target is
	/// found.
	/// </summary>
	void UpdateCrosshair()
	{
		crosshairRend.enabled = wavesStarted && isGameStarted() && !isGameOver();

		Vector3 newTarget;

		if(targetFound)
		{
			newTarget = Camera.main.WorldToScreenPoint(targetLocation);
		}
		else
		{
			newTarget = Camera.main.WorldToScreenPoint(playerTransform.position + playerTransform.forward*50);
		}
		// z holds depth from WorldToScreenPoint and is dropped for the UI position.
		newTarget.z = 0;

		crosshair.position = Vector3.Lerp(crosshair.position, newTarget, 9 * Time.deltaTime);
	}

	string missileText = string.Empty;
	void UpdateMissileText()
	{
		if(myTargets.Count>0)
		{
			if(myTargets.Count == 1)
			{
				missileText = "LAUNCH MISSILE";
			}
			else
			{
				missileText = "LAUNCH " + myTargets.Count + " MISSILES";
			}
		}
		else
		{
			missileText = string.Empty;
		}
	}

	/// <summary>
	/// Empty while a launch runs or after game over.
	/// </summary>
	public string getMissileText()
	{
		if(launchingBusy || gameOver)
		{
			return string.Empty;
		}
		return missileText;
	}

	public bool MissilesReady()
	{
		return myTargets.Count>0 && !launchingBusy && !gameOver;
	}
	bool launchingBusy;
	public Text debugText;

	/// <summary>
	/// Fires at every listed enemy, not at the lock-on list. launchingBusy blocks new launches and
	/// AddTarget until LaunchOneByOne ends.
	/// </summary>
	void LaunchToAllTargets()
	{

		if(launchingBusy || myEnemyTargets == null || myEnemyTargets.Count < 1)
		{
			if(launchingBusy)
				Debug.Log("Cancel launch because launchingBusy");
			if(myEnemyTargets == null)
				Debug.Log("Cancel launch because myEnemyTargets == null");
			if(myEnemyTargets.Count < 1)
				Debug.Log("Cancel launch because myEnemyTargets.Count < 1");
			return;
		}
		launchingBusy = true;
		StartCoroutine(LaunchOneByOne());
	}
		

	/// <summary>
	/// Launches from a copy, one missile every 0.1 s, skipping targets that are gone or inactive.
	/// </summary>
	IEnumerator LaunchOneByOne()
	{
		List<GameObject> currentTargets = new List<GameObject>(myEnemyTargets);
		Debug.Log("Launch " + currentTargets.Count + " missiles");
		for(int i=0; i<currentTargets.Count; i++)
		{
			if(currentTargets[i]!=null && currentTargets[i].activeSelf)
				HomingMissile(playerTransform.position, currentTargets[i].transform);
			yield return new WaitForSeconds(0.1f);
		}
		launchingBusy = false;
	}

	#region HUD
	/// <summary>
	/// Shows msg for defaultTimer (2) seconds with the scale animation restarted.
	/// </summary>
	public void WriteInfo(string msg)
	{
		infoboardAnim.Rewind();
		infoboard.text = msg;
		infoTimer = Time.time + defaultTimer;
		infoboardAnim.Play();
	}
	void InfoTimer()
	{
		if(Time.time > infoTimer)
		{
			infoboard.text = string.Empty;
		}

		if(Time.time > waveEndInfoTimer)
		{
			waveEndInfo.text = string.Empty;
		}
	}

	/// <summary>
	/// Shown for defaultTimer + 1 = 3 seconds.
	/// </summary>
	public void WriteWaveEndInfo(string msg)
	{
		waveEndInfo.text = msg;
		waveEndInfoTimer = Time.time + defaultTimer + 1;
	}

	#endregion
	public int getAliveEnemyCount()
	{
		return myEnemyTargets.Count;
	}

	public bool WavesStarted()
	{
		return wavesStarted;
	}
	public void WaveHasEnded(bool status)
	{
		waveEnded = status;
	}
	public bool isWaveEnded()
	{
		return waveEnded;
	}
	public float getTimeScore()
	{
		return myTime;
	}

	bool amok;
	bool stopped;

	/// <summary>
	/// Amok drives the craft forward at a fixed 200; stopped shakes the camera and brakes it to
	/// rest. Both double the turn rate.
	/// </summary>
	public void ToggleAmok(bool status)
	{
		amok = status;
	}

	public bool isStopped()
	{
		return stopped;
	}
	public void ToggleStop(bool status)
	{
		stopped = status;
	}

	bool isGodmode;
	float godmodeEndsAt;

	/// <summary>
	/// Godmode turns the player collider off. With debugGodMode the collider stays off and only the
	/// flag changes.
	/// </summary>
	public void ToggleGodmode(bool status)
	{
		// A running shield keeps the godmode it gave until it ends.
		if(!status && Time.time < shieldEndsAt)
		{
			godmodeEndsAt = shieldEndsAt;
			return;
		}

		if(player && player.GetComponent<BoxCollider>())
		{
			if(!debugGodMode)
				player.GetComponent<BoxCollider>().enabled = !status;

			isGodmode = status;
			if(!debugGodMode)
				Debug.Log("Godmode toggled: " + status);
		}

	}

	public void AddGodmode(float dur)
	{
		// A godmode already on keeps its later end.
		godmodeEndsAt = isGodmode ? Mathf.Max(godmodeEndsAt, Time.time + dur) : Time.time + dur;
		ToggleGodmode(true);
	}



	/// <summary>
	/// Keyboard shortcuts that fire powerup effects directly, end the game, kill all enemies or
	/// flip the player collider.
	/// </summary>
	void Developer()
	{

		if(Input.GetKeyDown("1"))
		{
			Instantiate(ObjectPooler.current.heavyFire,  getPlayerPos(), getPlayerTransform().rotation);
		}

		if(Input.GetKeyDown("2"))
		{
			ObjectPooler.current.GetBigOne(getPlayerPos());
			DestroyAllBullets();
		}

		if(Input.GetKeyDown("3"))
		{
			Instantiate(ObjectPooler.current.blade,  getPlayerPos(), Quaternion.identity);
		}

		if(Input.GetKeyDown("4"))
		{
			Instantiate(ObjectPooler.current.nukeBomber,  getPlayerPos(), getPlayerTransform().rotation);
		}

		if(Input.GetKeyDown("5"))
		{
			Instantiate(ObjectPooler.current.multiBullet,  getPlayerPos(), Quaternion.LookRotation(getPlayerTransform().right));
			Instantiate(ObjectPooler.current.multiBullet,  getPlayerPos(), Quaternion.LookRotation(-getPlayerTransform().right));

		}


		if(Input.GetKeyDown("6"))
		{
			LaunchToAllTargets();
		}

		if(Input.GetKeyDown("7"))
		{
			Debug.Log("SWARM");
			Instantiate(ObjectPooler.current.satellites);
		}

		if(Input.GetKeyDown("8"))
		{
			Debug.Log("PLASMA HOUND");
			Instantiate(ObjectPooler.current.wreckingBall, getPlayerPos() - getPlayerTransform().forward * 45, Quaternion.identity);
		}

		if(Input.GetKeyDown("9"))
		{
			Debug.Log("GRID");
			Instantiate (ObjectPooler.current.grid,  getPlayerPos(), Quaternion.identity);
		}


		if(Input.GetKeyDown("i"))
		{
			GameOver();
		}

		if(Input.GetKeyDown("k"))
		{
			StartCoroutine(KillAllEnemies());
			DestroyAllBullets();
		}


		if(Input.GetKeyDown("0"))
		{
			bool status = player.GetComponent<BoxCollider>().enabled;
			player.GetComponent<BoxCollider>().enabled =!status;
			Debug.Log("Toggle godmode: " + !status);
		}

		if(Input.GetKey("m"))
		{
			GeneralManager.Instance.CheckActivePowerups();
		}
	}


	float currentTimeScale = 1;
	float regularTimeScale = 1;
	float bulletTimeScale = 0.3f;
	bool bulletTime = false;
	float bulletTimeEnd = 0;
	float origFixedDeltaTime = 0.02f;

	/// <summary>
	/// Applies slow motion until bulletTimeEnd. The physics step uses the time scale set on the
	/// previous frame, so it reaches 0.3 × 0.02 = 0.006 from the second slowed frame on. Skipped
	/// while paused so the pause menu's zero time scale holds.
	/// </summary>
	void UpdateBulletTime()
	{
		if(paused)
			return;

		if(bulletTime)
		{	
			currentTimeScale = bulletTimeScale;
			Time.fixedDeltaTime = Time.timeScale * 0.02f;
			if(Time.time>bulletTimeEnd)
			{
				bulletTime = false;
			}
		}
		else
		{
			currentTimeScale = regularTimeScale;
			Time.fixedDeltaTime = origFixedDeltaTime;
		}
		Time.timeScale = currentTimeScale;
	}

	/// <summary>
	/// Time.time runs at timeScale, so the duration is scaled to match: 4 becomes 1.2 scaled
	/// seconds, about 4 real seconds at 0.3.
	/// </summary>
	public void BulletTime(float duration)
	{
		duration *= bulletTimeScale;
		bulletTimeEnd = Time.time + duration;
		bulletTime = true;
	}

	public void BulletTimeStop()
	{
		bulletTimeEnd = Time.time;
		bulletTime = false;
	}

	public float getCurrentTimeScale()
	{
		if(paused)
			return 0;

		if(bulletTime)
			return bulletTimeScale;

		return 1;
	}


	bool paused;
	public bool isPaused()
	{
		return paused;
	}

	public void BackToTitle()
	{
	}

	/// <summary>
	/// PauseMenu runs first so paused already holds the new state for audio and menu phase.
	/// </summary>
	public void PauseToggle()
	{
		PauseMenu(!paused);
		
		if(SoundManager.Instance != null){
			if(paused){
				SoundManager.Instance.PauseAudio();
			}else{
				SoundManager.Instance.UnPauseAudio();
			}
			SoundManager.Instance.MenuClick();
		}

		if(paused)
			GeneralManager.Instance.ChangeMenu(MenuPhase.Paused);
		else
			GeneralManager.Instance.ChangeMenu(MenuPhase.Game);

	}

	/// <summary>
	/// Zero time scale freezes Time.time-based timers and physics while paused.
	/// </summary>
	public void PauseMenu(bool status)
	{
		Time.timeScale = status ? 0 : 1;
		gameMenu.SetActive(!status);
		paused = status;
		pauseMenu.SetActive(status);
	}


	bool endlessMode;

	/// <summary>
	/// Recomputes the progress bar, unpauses and hands the wave numbers to GeneralManager.
	/// </summary>
	public void Continue()
	{
		if(endlessMode || currentWave > totalWaves || totalWaves <= 0)
		{
			wavesProgress.value = 1;
		}
		else
		{
			wavesProgress.value = (float)currentWave/(float)totalWaves;
		}

		PauseMenu(false);
		GeneralManager.Instance.Continue(currentWave, totalWaves);
	}

	/// <summary>
	/// The bar shows the previous wave, never below 1: mones 4 of 10 shows 0.3, mones 1 shows 1/10.
	/// </summary>
	public void RestorePreviousWaveProgress(int mones, int yhteensa)
	{
		Debug.Log("RestorePreviousWaveProgress " + mones + "/" + yhteensa);
		currentWave = mones;
		totalWaves = yhteensa;
		int prevW = mones - 1;
		if(prevW<1)
			prevW = 1;

		if(endlessMode || currentWave > totalWaves || totalWaves <= 0)
		{
			wavesProgress.value = 1;
		}
		else
		{
			wavesProgress.value = (float)prevW/(float)totalWaves;
		}
	}

	public void VFX()
	{
		GeneralManager.Instance.ToggleQualityLevel();
	}

	public void SFXVol()
	{
		if(SoundManager.Instance != null){
			SoundManager.Instance.SFXVolume(1);
		}
	}

	public void MusicVol()
	{
		if(SoundManager.Instance != null){
			SoundManager.Instance.MusicVolume(1);
		}
	}

	/// <summary>
	/// Reports the achievement at 100 progress when GPManager exists.
	/// </summary>
	public void ReportAchievement(string nimi)
	{
		MyDebug.Log("ReportAchievement " + nimi);
		if(GPManager.Instance!=null)
			GPManager.Instance.ReportAchievementProgress(nimi, 100);
	}
}
