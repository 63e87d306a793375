/*
 * Fires bullets automatically at a fixed rate. Once the cooldown passes, the targeting mode picks
 * an aim direction, and the fire mode decides how many bullets spawn and which way they face.
 * Bullets come from the object pooler unless a prefab override is set, and they can be given the
 * closest enemy as a homing target. State kept across shots alternates the spread patterns
 * (rotSeed), steps through the loop sequence (currentAngle) and counts shots against maxBullets,
 * after which the gun destroys its own object.
 */
using UnityEngine;

public class AutoGun : MonoBehaviour
{
    public enum TargetingMode
    {
        autoTarget = 0,
        forward = 1,
        NPCAutoTarget = 2
    }

    public enum FireMode
    {
        single = 0,
        doubleFire = 1,
        triple = 2,
        oneEighty = 3,
        threeSixty = 4,
        loop = 5
    }

    public TargetingMode myTargetingMode;
    public FireMode myFireMode;

    public float fireRate = 0.14f;
    private float nextFire;
    public bool homingBullet;
    public bool laser;
    private Transform gunTransform;

    public bool prefabOverride;
    public GameObject myPrefab;

    /// <summary>
    /// Zero or below means unlimited; a positive value counts every bullet spawned and destroys
    /// this gun object once the count is reached.
    /// </summary>
    public int maxBullets = -1;
    private int shotBullets;
    private int currentAngle;
    /// <summary>
    /// Toggles between 0 and 15 degrees after each oneEighty or threeSixty volley, so consecutive
    /// volleys interleave.
    /// </summary>
    private int rotSeed;

    /// <summary>
    /// Twelve headings 30 degrees apart; loop mode fires one bullet per shot along them in turn.
    /// </summary>
    private int[] loopRotations = { 0, 30, 60, 90, 120, 150, 180, 210, 240, 270, 300, 330 };

    private void Start()
    {
        gunTransform = transform;

        switch (myFireMode)
        {
            case FireMode.loop:
                // Loop mode reorders the headings once at start, and that order then repeats every
                // full cycle.
                loopRotations = MyUtils.shuffledIntegers(loopRotations);
                break;
            default:
                break;
        }
    }

    void Update()
    {
        if (Time.time > nextFire)
        {
            MyTargetingMode();
            // The cooldown restarts even when no target was found, so a missing target still costs
            // a full fireRate interval.
            nextFire = Time.time + fireRate;
        }
    }

    private void MyTargetingMode()
    {
        switch (myTargetingMode)
        {
            case TargetingMode.autoTarget:
                if (GameManager.Instance.getEnemyTarget() != null)
                    Fire(GameManager.Instance.getEnemyTarget().position - gunTransform.position);
                break;

            case TargetingMode.forward:
                Fire(gunTransform.forward);
                break;

            case TargetingMode.NPCAutoTarget:
                if (GameManager.Instance.getEnemyTargetForNPC(transform) != null)
                    Fire(GameManager.Instance.getEnemyTargetForNPC(transform).position - gunTransform.position);
                break;
        }
    }

    private void Fire(Vector3 suunta)
    {
        // A zero direction, such as a target exactly at the gun's position, skips the shot,
        // because LookRotation needs a non-zero vector.
        if (suunta == Vector3.zero) return;

        switch (myTargetingMode)
        {
            case TargetingMode.NPCAutoTarget:
                // Only NPC targeting turns the gun. In the other modes the gun keeps its own
                // rotation, so single and double shots follow its facing even in autoTarget.
                gunTransform.rotation = Quaternion.LookRotation(suunta);
                break;
        }

        switch (myFireMode)
        {
            case FireMode.single:
                CreateBullet(gunTransform.position, gunTransform.rotation);
                break;

            case FireMode.doubleFire:
                // Two parallel bullets, 4 units to the left and right of the gun.
                CreateBullet(gunTransform.position - gunTransform.right * 4f, gunTransform.rotation);
                CreateBullet(gunTransform.position + gunTransform.right * 4f, gunTransform.rotation);
                break;

            case FireMode.triple:
                // The side bullets aim 10 units off along the gun's right axis, so the spread
                // depends on the length of suunta. In forward mode that length is 1, which puts
                // the sides about 84 degrees off. A target 100 units away narrows them to about 6
                // degrees.
                CreateBullet(gunTransform.position, Quaternion.LookRotation(suunta - gunTransform.right * 10f));
                CreateBullet(gunTransform.position, gunTransform.rotation);
                CreateBullet(gunTransform.position, Quaternion.LookRotation(suunta + gunTransform.right * 10f));
                break;

            case FireMode.oneEighty:
                // A fan of seven bullets around the gun's forward: 0, ±30, ±55 and ±80 degrees
                // (280 is -80), each shifted by rotSeed.
                int[] myRotations = { 0, 30, 55, 80, 280, 305, 330 };

                for (int i = 0; i < myRotations.Length; i++)
                {
                    var rot = Quaternion.Euler(0f, myRotations[i] + rotSeed, 0f);
                    Vector3 rotatedVector = rot * transform.forward;
                    CreateBullet(gunTransform.position, Quaternion.LookRotation(rotatedVector));
                }

                // The first volley fires at 0, 30, 55 and so on, and the next at 15, 45, 70,
                // filling the gaps over two volleys.
                if (rotSeed < 15)
                    rotSeed = 15;
                else
                    rotSeed = 0;
                break;

            case FireMode.threeSixty:
                int[] myRotations2 = { 0, 30, 60, 90, 120, 150, 180, 210, 240, 270, 300, 330 };

                for (int i = 0; i < myRotations2.Length; i++)
                {
                    var rot = Quaternion.Euler(0f, myRotations2[i] + rotSeed, 0f);
                    // Uses world forward rather than the gun's, so the ring of 12 bullets is fixed
                    // in world space however the gun is turned.
                    Vector3 rotatedVector = rot * (Vector3.forward);
                    CreateBullet(gunTransform.position, Quaternion.LookRotation(rotatedVector));
                }

                if (rotSeed < 15)
                    rotSeed = 15;
                else
                    rotSeed = 0;

                break;

            case FireMode.loop:
                // The index is advanced before it is used, so the first shot uses index 1, and
                // index 0 comes only after the wrap.
                currentAngle++;
                if (currentAngle >= loopRotations.Length)
                    currentAngle = 0;

                var rot3 = Quaternion.Euler(0f, loopRotations[currentAngle], 0f);
                Vector3 rotatedVector3 = rot3 * (Vector3.forward);
                CreateBullet(gunTransform.position, Quaternion.LookRotation(rotatedVector3));
                break;
        }

        // Plays one sound per volley, however many bullets it spawned.
        if (SoundManager.Instance != null)
            SoundManager.Instance.PlayerGun();
    }

    private void CreateBullet(Vector3 pos, Quaternion rot)
    {
        GameObject bullet = null;
        // The override applies only when a prefab is assigned; otherwise a pooled bullet is reused
        // and moved into place.
        if (prefabOverride && myPrefab)
        {
            bullet = Instantiate(myPrefab, pos, rot);
        }
        else
        {
            bullet = ObjectPooler.current.GetWeakPowerupBullet();
            // An empty pool drops this bullet silently, and the dropped bullet does not count
            // toward maxBullets.
            if (bullet == null) return;

            bullet.transform.position = pos;
            bullet.transform.rotation = rot;
        }

        if (homingBullet)
        {
            // The closest enemy is looked up when the bullet spawns; if there is none, the bullet
            // gets no homing target from here.
            GameObject enemy = GameManager.Instance.FindClosestEnemy();

            if (enemy != null)
                bullet.GetComponent<BulletMovement>().SetHoming(enemy.transform);
        }

        // The bullet is activated last, so its enable logic runs after position, rotation and
        // homing target are set.
        bullet.SetActive(true);

        if (maxBullets > 0)
        {
            shotBullets++;
            // Destroy is deferred to the end of the frame, so the rest of the current volley is
            // still spawned.
            if (shotBullets >= maxBullets)
                GameObject.Destroy(this.gameObject);
        }
    }
}
