/*
 * Keeps pre-built, inactive copies of bullets, missiles, target markers, powerups and one shield,
 * and hands out the first inactive copy on request. Effect and ability prefabs are instead
 * instantiated fresh on every call. Awake publishes the instance through the static current field
 * and builds a hidden notifier template; Start fills the bullet, powerup and shield pools, while
 * the marker and homing-missile pools exist only after SetMissileCount runs. No getter activates
 * what it returns, so the caller must activate the object or the same one comes back next time.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPooler : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the instance that woke, so other scripts reach the pooler without a
    /// reference; with several in a scene, the last one to wake wins.
    /// </summary>
    public static ObjectPooler current;
    public GameObject playerBullet;
    public GameObject weakPowerupBullet;
    public GameObject strongPowerupBullet;
    public GameObject playerAltBullet;
    public GameObject enemyBullet;
    public GameObject homingMissile;

    private List<GameObject> playerBullets;
    private List<GameObject> weakPowerupBullets;
    private List<GameObject> strongPowerupBullets;
    private List<GameObject> playerAltBullets;
    private List<GameObject> enemyBullets;
    private List<GameObject> homingMissiles;
    /// <summary>
    /// One size shared by all four player bullet pools: 200 each, so Start creates 800 player-side
    /// bullets plus 100 enemy ones.
    /// </summary>
    private int playerBulletAmount = 200;
    private int enemyBulletAmount = 100;
    public GameObject marker;
    /// <summary>
    /// Overwritten in Start and again in SetMissileCount; the marker and missile pools are sized by
    /// the value SetMissileCount receives.
    /// </summary>
    private int markersAmount = 4;
    public GameObject powerup;
    public GameObject powerupPicked;
    public GameObject bigFlash;
    public GameObject flash;
    public GameObject defaultBirthParticle;
    public GameObject debris;
    public GameObject explosion;
    public GameObject shield;
    public GameObject smartBomb;
    public GameObject oneEighty;
    public GameObject threeSixty;
    public GameObject superShot;
    public GameObject hyperShot;
    public GameObject laserSword;
    public GameObject amok;
    public GameObject hyperbole;
    public GameObject bigGun;
    public GameObject doppelganger;
    public GameObject satellites;
    public GameObject wreckingBall;
    public GameObject grid;
    public GameObject multiBullet;
    public GameObject blade;
    public GameObject heavyFire;
    public GameObject nukeBomber;
    public GameObject debugTrail;

    /// <summary>
    /// The single shield instance; DrawShield moves and toggles it rather than spawning new ones.
    /// </summary>
    GameObject pooledShield;
    List<GameObject> markers;

    int playerBulletSpeed = 70;
    int playerBulletDamage = 1;
    bool playerBulletHoming = false;
    bool playerBulletLaser = false;

    public GameObject notifierPrefab;
    GameObject notifier;
    Notifier notifierScript;
    RectTransform rNotifier;

    /// <summary>
    /// The trail is placed at the parent's position but not parented, so it stays where it was
    /// created.
    /// </summary>
    public void DebugTrail(Transform myParent)
    {
        Instantiate(debugTrail, myParent.position, Quaternion.identity);
    }
    void Awake()
    {
        current = this;

        // Initialize the notifier
        if (notifierPrefab)
        {
            // Write uses this template, so it relies on notifierPrefab being assigned.
            notifier = Instantiate(notifierPrefab);
            notifierScript = notifier.GetComponent<Notifier>();
            notifierScript.UpdateTextImage(string.Empty, null);
            rNotifier = notifier.GetComponent<RectTransform>();
            // Parents to the GameObject named Canvas, so the scene needs one. Scale and position
            // are then reset, placing the template 230 units below the parent's origin.
            rNotifier.parent = GameObject.Find("Canvas").transform;
            rNotifier.localScale = Vector3.one;
            rNotifier.localPosition = new Vector3(0, -230f, 0);
            notifier.SetActive(false);
        }
    }
    /// <summary>
    /// Writes the text using the notifier prefab.
    /// </summary>
    public void Write(string msg, Sprite img, float duration)
    {
        // The template's text and image are set first so that the clone made next inherits them;
        // the template is left showing the latest message.
        notifierScript.UpdateTextImage(msg, img);
        GameObject note = Instantiate(notifier, notifier.transform.position, notifier.transform.rotation);
        note.transform.parent = notifier.transform.parent;
        note.SetActive(true);
        // Each call makes an independent copy that is removed after duration seconds, so
        // overlapping calls show several notes at once.
        Destroy(note, duration);
    }

    void Start()
    {
        // Reads the target cap from GameManager; SetMissileCount later replaces it with its own
        // argument.
        markersAmount = GameManager.Instance.getMaxTargetCount();

        playerBullets = new List<GameObject>();
        // Filling each pool up front with inactive copies means firing only toggles objects
        // instead of instantiating them.
        for (int i = 0; i < playerBulletAmount; i++)
        {
            GameObject gObject = Instantiate(playerBullet);
            gObject.SetActive(false);
            playerBullets.Add(gObject);
        }

        weakPowerupBullets = new List<GameObject>();
        for (int i = 0; i < playerBulletAmount; i++)
        {
            GameObject gObject = Instantiate(weakPowerupBullet);
            gObject.SetActive(false);
            weakPowerupBullets.Add(gObject);
        }

        strongPowerupBullets = new List<GameObject>();
        for (int i = 0; i < playerBulletAmount; i++)
        {
            GameObject gObject = Instantiate(strongPowerupBullet);
            gObject.SetActive(false);
            strongPowerupBullets.Add(gObject);
        }

        playerAltBullets = new List<GameObject>();
        for (int i = 0; i < playerBulletAmount; i++)
        {
            GameObject gObject = Instantiate(playerAltBullet);
            gObject.SetActive(false);
            playerAltBullets.Add(gObject);
        }

        enemyBullets = new List<GameObject>();
        for (int i = 0; i < enemyBulletAmount; i++)
        {
            GameObject gObject = Instantiate(enemyBullet);
            gObject.SetActive(false);
            enemyBullets.Add(gObject);
        }

        // The powerup pool holds powerupCount copies (2), so at most two pooled powerups can be
        // active at the same time.
        CreatePowerupPool();

        pooledShield = Instantiate(shield);
        pooledShield.SetActive(false);
    }

    /// <summary>
    /// Effects
    /// </summary>
    public void Explode(Vector3 pos)
    {
        // Not pooled: each call instantiates a new copy, and an unassigned prefab makes the call
        // do nothing.
        if (explosion)
            Instantiate(explosion, pos, Quaternion.identity);
    }
    public void Debris(Vector3 pos)
    {
        if (debris)
            Instantiate(debris, pos, Quaternion.identity);
    }
    /// <summary>
    /// Index into the four Doppelganger directions, kept between calls so successive doppelgangers
    /// rotate around the master.
    /// </summary>
    int valittuPaikka;
    public void SmartBomb(Vector3 pos) { if (smartBomb) Instantiate(smartBomb, pos, Quaternion.identity); }
    public void OneEighty(Transform master) { if (oneEighty) Instantiate(oneEighty, master.position, master.rotation); }
    public void ThreeSixty(Transform master) { if (threeSixty) Instantiate(threeSixty, master.position, master.rotation); }
    public void SuperShot(Transform master) { if (superShot) Instantiate(superShot, master.position, master.rotation); }
    public void HyperShot(Transform master) { if (hyperShot) Instantiate(hyperShot, master.position, master.rotation); }
    public void Amok(Vector3 pos) { if (amok) Instantiate(amok, pos, Quaternion.identity); }
    public void LaserSword(Vector3 pos) { if (laserSword) { Debug.Log("get LaserSword"); Instantiate(laserSword, pos, Quaternion.identity); } }
    public void Hyperbole(Vector3 pos) { if (hyperbole) Instantiate(hyperbole, pos, Quaternion.identity); }
    /// <summary>
    /// Places a copy 32 units from the master in the direction chosen by valittuPaikka, then
    /// advances the index and wraps it after 3. Successive calls go right, forward, left, back,
    /// then right again. The index advances even when doppelganger is unassigned.
    /// </summary>
    public void Doppelganger(Transform master)
    {
        Vector3[] directions = { Vector3.right, Vector3.forward, -Vector3.right, -Vector3.forward };

        if (doppelganger)
            Instantiate(doppelganger, master.position + directions[valittuPaikka]*32, master.rotation);

        valittuPaikka++;
        if (valittuPaikka > 3)
            valittuPaikka = 0;
    }
    public void BigGun(Transform master) { if (bigGun) Instantiate(bigGun, master.position, master.rotation); }

    public void Birth(Vector3 pos)
    {
        if (defaultBirthParticle)
            Instantiate(defaultBirthParticle, pos, Quaternion.identity);
    }
    public void Flash(Vector3 pos)
    {
        if (flash)
            Instantiate(flash, pos, Quaternion.identity);
    }

    /// <summary>
    /// Passing isActive false hides the shield but still moves it to wantedPos.
    /// </summary>
    public void DrawShield(Vector3 wantedPos, bool isActive)
    {
        if (pooledShield)
        {
            pooledShield.transform.position = wantedPos;
            pooledShield.SetActive(isActive);
        }
    }

    /// <summary>
    /// Only stores the values for the getters below; nothing here touches bullets already spawned.
    /// </summary>
    public void PlayerBulletSettings(int speed, int damage, bool homing, bool useLaser)
    {
        playerBulletSpeed = speed;
        playerBulletDamage = damage;
        playerBulletHoming = homing;
        playerBulletLaser = useLaser;
    }

    /// <summary>
    /// Builds new marker and homing-missile pools of value entries each, replacing the lists;
    /// objects from an earlier call are not destroyed here. Call it before GetPooledMarker,
    /// DeactivateMarkers or GetHomingMissile, because those read these lists.
    /// </summary>
    public void SetMissileCount(int value)
    {
        Debug.Log("Setting missile count to: " + value);
        markersAmount = value;
        // new List for the markers
        markers = new List<GameObject>();
        // Create markers
        for (int i = 0; i < markersAmount; i++)
        {
            GameObject marGo = Instantiate(marker);
            marGo.SetActive(false);
            markers.Add(marGo);
        }

        homingMissiles = new List<GameObject>();
        for (int i = 0; i < markersAmount; i++)
        {
            GameObject homeGo = Instantiate(homingMissile);
            homeGo.SetActive(false);
            homingMissiles.Add(homeGo);
        }
    }
    public void Picked(Vector3 pos)
    {
        Instantiate(powerupPicked, pos, Quaternion.identity);
    }

    public void SetPlayerBulletDamage(int dam) { playerBulletDamage = dam; }

    public bool isPlayerBulletHoming() { return playerBulletHoming; }
    public bool isPlayerBulletLaser() { return playerBulletLaser; }
    public int GetPlayerBulletSpeed() { return playerBulletSpeed; }
    public int GetPlayerBulletDamage() { return playerBulletDamage; }

    /// <summary>
    /// Returns a deactive pooled playerBullet.
    /// </summary>
    public GameObject GetPlayerBullet()
    {
        // Linear scan that returns the first inactive bullet, or null when all 200 are active.
        // Because the bullet is not activated here, asking again before activating it returns the
        // same one.
        for (int i = 0; i < playerBullets.Count; i++)
        {
            if (!playerBullets[i].activeInHierarchy)
            {
                return playerBullets[i];
            }
        }
        return null;
    }

    public GameObject GetWeakPowerupBullet()
    {
        for (int i = 0; i < weakPowerupBullets.Count; i++)
        {
            if (!weakPowerupBullets[i].activeInHierarchy)
            {
                return weakPowerupBullets[i];
            }
        }
        return null;
    }

    public GameObject GetStrongPowerupBullet()
    {
        for (int i = 0; i < strongPowerupBullets.Count; i++)
        {
            if (!strongPowerupBullets[i].activeInHierarchy)
            {
                return strongPowerupBullets[i];
            }
        }
        return null;
    }

    public GameObject GetPlayerAltBullet()
    {
        for (int i = 0; i < playerAltBullets.Count; i++)
        {
            if (!playerAltBullets[i].activeInHierarchy)
            {
                return playerAltBullets[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns a deactive pooled enemyBullet.
    /// </summary>
    public GameObject GetEnemyBullet()
    {
        for (int i = 0; i < enemyBullets.Count; i++)
        {
            if (!enemyBullets[i].activeInHierarchy )
            {
                return enemyBullets[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns a deactive pooled homingMissile.
    /// </summary>
    public GameObject GetHomingMissile(Transform targetPos)
    {
        // The target is written into the missile's BulletMovement before it is returned, so the
        // caller only has to position and activate it. Null means every missile from
        // SetMissileCount is active.
        for (int i = 0; i < homingMissiles.Count; i++)
        {
            if (!homingMissiles[i].activeInHierarchy)
            {
                homingMissiles[i].GetComponent<BulletMovement>().SetHoming(targetPos);
                return homingMissiles[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Deactivates all the markers.
    /// </summary>
    public void DeactivateMarkers()
    {
        for (int i = 0; i < markers.Count; i++)
        {
            // The parent test also catches markers that are inactive but still attached to
            // something, so every marker ends up both inactive and unparented.
            if (markers[i].activeInHierarchy || markers[i].transform.parent != null)
            {
                markers[i].SetActive(false);
                markers[i].transform.parent = null;
            }
        }
    }

    /// <summary>
    /// Returns a deactive pooled marker.
    /// </summary>
    public GameObject GetPooledMarker()
    {
        // Returns the first inactive marker, or null if all are active; the list exists only after
        // SetMissileCount.
        for (int i = 0; i < markers.Count; i++)
        {
            if (!markers[i].activeInHierarchy)
            {
                return markers[i];
            }
        }
        return null;
    }

    #region POWERUPS

    List<GameObject> pooledPowerups;

    int powerupCount = 2;
    void CreatePowerupPool()
    {
        pooledPowerups = new List<GameObject>();
        for (int i = 0; i < powerupCount; i++)
        {
            GameObject obj = Instantiate(powerup);
            obj.SetActive(false);
            pooledPowerups.Add(obj);
        }
    }

    public GameObject GetPooledPowerup()
    {
        for (int i = 0; i < pooledPowerups.Count; i++)
        {
            if (!pooledPowerups[i].activeInHierarchy)
            {
                return pooledPowerups[i];
            }
        }
        return null;
    }
    #endregion

    /// <summary>
    /// Not pooled: each call returns a new bigFlash instance, with no check on the prefab.
    /// </summary>
    public GameObject GetBigOne(Vector3 pos)
    {
        return Instantiate(bigFlash, pos, Quaternion.identity);
    }
}
