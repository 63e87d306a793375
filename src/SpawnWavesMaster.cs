/*
 * Spawns enemies wave by wave from the waves array, one prefab every spawnDelay seconds at the
 * spawnPos point, and reports progress to GameManager. Start chooses the first wave from
 * GeneralManager (a pending continue or the selected start wave), clamps it and calls FirstWave.
 * After that, Update calls Spawn whenever the spawn timer has passed. After a wave's last prefab,
 * NextWave selects the following wave; in endless mode it wraps back to wave 0 and the shown wave
 * number keeps counting up. Between waves, spawning can wait until every live enemy is dead before
 * the waveDelay pause starts.
 */
using UnityEngine;

public class SpawnWavesMaster : MonoBehaviour {
    public Transform spawnTarget;
    private CirclePos spawnTargetScript;
    private int startFromWave;
    public WaveList[] waves;
    private int waveCount = 1;


    private int currentWave;
    private int currentEnemyIndex;
    /// <summary>
    /// Holds waveCount added once for each endless lap completed; it is added to the wave number
    /// shown to the player.
    /// </summary>
    private int endlessModeAdd;
    /// <summary>
    /// Holds the number of prefabs in the current wave; once that many have spawned, the wave's
    /// spawning is done.
    /// </summary>
    private int waveEnemyCount = 2;
    public float spawnDelay = 1.0f;
    public float waveDelay = 5.0f;
    /// <summary>
    /// Spawn needs both timers to have passed: nextSpawnAt paces single enemies, and nextWaveAt
    /// holds the pause before a wave.
    /// </summary>
    private float nextSpawnAt;
    private float nextWaveAt;
    /// <summary>
    /// Set when the last enemy of a wave spawns; the next Spawn call checks live enemies before it
    /// goes on.
    /// </summary>
    private bool waveSpawnDone;
    private int enemyID;
    /// <summary>
    /// Makes the first Spawn call of a wave announce the wave and update the border circle.
    /// </summary>
    private bool waveStarts;
    private bool changeSpawnPattern;
    private bool firstWave = true;
    public float firstWaveDelay = 2.0f;
    public bool waitUntilWaveEnemiesKilled;
    public Border borders;
    public int borderShrinkSpeed =10;
    public Color sceneAmbient = new Color(0.6690609f, 0.6764706f, 0.5421713f, 1f);
    void Awake() {
        // Update and Spawn call GameManager on every pass, so without one the component removes
        // itself.
        if (GameManager.Instance == null) {
            Destroy(this);
            return;
        }
        waveCount = waves.Length;
        GameManager.Instance.SetTotalWaves(waveCount);
        currentEnemyIndex = 0;
        currentWave = 0;
        // Requires a scene object named spawnPos that carries a CirclePos component.
        spawnTarget = GameObject.Find("spawnPos").transform;
        spawnTargetScript = spawnTarget.gameObject.GetComponent<CirclePos>();
        RenderSettings.ambientLight = sceneAmbient;
    }
    void Start() {
        if (GeneralManager.Instance != null) {
            if (GeneralManager.Instance.isContinueInProgress()) {
                startFromWave = GeneralManager.Instance.getContinueWave();
            }
            else {
                startFromWave = GeneralManager.Instance.getStartWave();
                // A fresh run gets its own continue, however the last run was left.
                GeneralManager.Instance.ResetContinueCount();
            }
            GeneralManager.Instance.ContinueDone();
        }
        borders = GameObject.Find("border").GetComponent<Border>();
        borders.SetShrinkSpeed(borderShrinkSpeed);

        // Clamps to the range 0..waves.Length. FirstWave subtracts one and raises negatives to 0,
        // so 0 and 1 both start at the first wave, 3 gives index 2, and a value past the end gives
        // the last wave.
        if (startFromWave > waves.Length) {
            startFromWave = waves.Length;
        }
        else if (startFromWave < 1) {
            startFromWave = 0;
        }
        FirstWave();
    }
    void Update() {
        // Once the game is over, nothing more spawns.
        if (currentWave > waveCount || GameManager.Instance.isGameOver()) {
            return;
        }
        if (Time.time > nextSpawnAt) {
            Spawn();
        }
    }

    void Spawn() {
        // Nothing spawns during the pause before a wave.
        if (Time.time < nextWaveAt) {
            return;
        }
        // This runs after a wave's last spawn. If enemies are still alive, spawning either waits
        // or goes straight on, depending on waitUntilWaveEnemiesKilled. If none are alive and that
        // flag is set, the waveDelay countdown restarts from now and the wave is reported done.
        // Either way, this call returns without spawning.
        if (waveSpawnDone) {
            if (GameManager.Instance.getAliveEnemyCount() > 0) {
                if (waitUntilWaveEnemiesKilled) {
                    return;
                }
                else {
                    waveSpawnDone = false;
                }
            }
            else {                       
                Debug.Log("<color=#00FF66>All this wave enemies killed. Next wave starts in " + waveDelay + "s</color>");
                if (waitUntilWaveEnemiesKilled) {
                    nextWaveAt = Time.time + waveDelay;
                    borders.TaaksePoistu();
                    GameManager.Instance.WaveDone();
                }
                waveSpawnDone = false;
                return;
            }
        }
        // Reached only after NextWave has gone past the last wave outside endless mode.
        // nextSpawnAt no longer moves forward, so this check repeats every frame until no enemies
        // are left and the stage is cleared.
        if (currentWave >= waveCount) {
            Debug.Log("No more waves defined.");
            if ( (!GameManager.Instance.isGameOver () ) && (GameManager.Instance.getAliveEnemyCount() < 1) ) {
                GameManager.Instance.StageClear();
            }
            return;
        }

        if (currentEnemyIndex >= waves[currentWave].enemyPrefab.Length) {
            Debug.Log("No more enemyPrefabs defined for this wave.");
            return;
        }
        if (waveStarts) {
            // The shown number counts endless laps. For example, with 5 waves, index 1 on the
            // second lap shows 1 + 1 + 5 = 7.
            int disp = currentWave+1+endlessModeAdd;
            // Waves after the first endless lap are announced by their number too.
            if (disp < waveCount || endlessModeAdd > 0) {
                GameManager.Instance.WriteInfo("* WAVE "+ disp + " *");
            }
            else {
                // On the first lap, only the wave whose number reaches waveCount gets this label.
                GameManager.Instance.WriteInfo("* FINAL WAVE *");
            }
            GameManager.Instance.SetCurrentWave(disp);

            waveStarts = false;
            borders.UpdateCircle();
        }
        // A running count across all waves, used only to give each spawned enemy a distinct name.
        enemyID++;
        spawnTargetScript.NextPos();
        GameObject spawnedPrefab = Instantiate(waves[currentWave].enemyPrefab[currentEnemyIndex],
                spawnTarget.position, spawnTarget.rotation);

        string enemyName = waves[currentWave].enemyPrefab[currentEnemyIndex].name;
        // For example, enemyID 12 at index 3 from a prefab named Drone is named "enemy_ID12__3
        // _Drone".
        spawnedPrefab.name = "enemy_ID"+enemyID+"__"+currentEnemyIndex+" _"+ enemyName;
        if (SoundManager.Instance != null) {
            SoundManager.Instance.Tick();
        }
        GameManager.Instance.AddEnemyTarget(spawnedPrefab);
        currentEnemyIndex++;
        nextSpawnAt = Time.time + spawnDelay;
        // NextWave selects the following wave right away, so the waveSpawnDone checks on later
        // calls happen with that wave already set up.
        if (currentEnemyIndex >= waveEnemyCount) {
            waveSpawnDone = true;
            NextWave();
        }
    }

    /// <summary>
    /// Sets up the starting wave from the 1-based startFromWave. It waits firstWaveDelay rather
    /// than waveDelay before the first spawn.
    /// </summary>
    void FirstWave() {
        currentWave = startFromWave - 1;
        if (currentWave < 0) {
            currentWave = 0;
        }
        currentEnemyIndex = 0;
        waveEnemyCount = waves[currentWave].enemyPrefab.Length;
        if (currentWave >= waveCount) {
            Debug.Log("Not enough waves defined.");
            return;
        }
        waveStarts = true;
        if (firstWave) {
            firstWave = false;
            nextWaveAt = Time.time + firstWaveDelay;
        }
        else {
            nextWaveAt = Time.time + waveDelay;
        }
        if (changeSpawnPattern) {
            GetComponent<SpawnRate>().NextPattern();
        }
        nextSpawnAt = Time.time + spawnDelay;
    }

    /// <summary>
    /// Advances to the following wave. Past the last wave it wraps to index 0 in endless mode;
    /// otherwise it leaves currentWave at waveCount, which Spawn treats as the end of the stage.
    /// </summary>
    void NextWave() {
        currentEnemyIndex = 0;
        currentWave++;
        if (currentWave >= waveCount) {
            if (GameManager.Instance.isEndless()) {
                Debug.Log("Lets go endless -->");
                currentWave = 0;
                endlessModeAdd += waveCount;
            }
            else {
                Debug.Log("No more waves defined.");
                return;
            }
        }
        waveEnemyCount = waves[currentWave].enemyPrefab.Length;
        waveStarts = true;
        if (firstWave) {
            firstWave = false;
            nextWaveAt = Time.time + firstWaveDelay;
        }
        else {
            nextWaveAt = Time.time + waveDelay;
        }
        if (changeSpawnPattern) {
            GetComponent<SpawnRate>().NextPattern();
        }
        nextSpawnAt = Time.time + spawnDelay;
    }
}
