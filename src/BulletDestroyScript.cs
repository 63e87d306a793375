/*
 * Runs a bullet from activation to deactivation. OnEnable rolls its damage and schedules expiry,
 * OnTriggerEnter damages objects on masked layers, and a hit or WearOff ends in Destroy, which
 * spawns debris and a flash and then deactivates the object. Because the object is deactivated and
 * not destroyed, it can be enabled again, so OnEnable resets every per-shot field and OnDisable
 * cancels any pending timer.
 */
using UnityEngine;

public class BulletDestroyScript : MonoBehaviour
{
    public GameObject debris;
    public bool alwaysDebris = false;
    public LayerMask mask;
    public bool usePlayerSkill = false;
    /// <summary>
    /// Set only when the bullet ends by striking something; Destroy spawns debris only then unless
    /// alwaysDebris is on, and SelfDestruction uses it to run once.
    /// </summary>
    private bool didHit = false;
    public Blinky blinker;
    public bool piercing = false;
    public bool unforgiving = false;
    public bool hitBullets = false;
    private int thisHitDamage = 1;
    public int damage = 1;
    private int criticalDamage = 1;
    public float criticalChange = 0.1f; //osuma kriittinen
    public float lifespan = 2.0f;
    private float dyingTime = 0.82f;
    private bool lifespanStatus = true;

    /// <summary>
    /// Objects already damaged by this shot, so a piercing bullet does not damage the same object
    /// twice.
    /// </summary>
    public System.Collections.Generic.List<GameObject> osutut = new System.Collections.Generic.List<GameObject>();

    private void OnEnable()
    {
        osutut = new System.Collections.Generic.List<GameObject>();

        if (usePlayerSkill)
        {
            thisHitDamage = ObjectPooler.current.GetPlayerBulletDamage();
        } else
        {
            thisHitDamage = damage;
        }

        // With damage 1 and a chance of 0.1, about one shot in ten deals 1 + criticalDamage = 2.
        if (Random.value < criticalChange)
        {
            thisHitDamage += criticalDamage;
        }

        if (blinker)
        {
            blinker.Reset();
            blinker.enabled = false;
        }
        didHit = false;
        lifespanStatus = true;

        // A negative lifespan never expires; the bullet then ends only on a hit or
        // SelfDestruction.
        if (lifespan >= 0)
        {
            Invoke("WearOff", lifespan);
        }
    }

    public void SelfDestruction()
    {
        if (didHit)
        {
            return;
        }
        didHit = true;
        Destroy();
    }

    public bool isLifespanLeft()
    {
        return lifespanStatus;
    }

    void WearOff() // meant for enemy guns
    {
        // The bullet starts blinking and gets dyingTime seconds (0.82) before Destroy.
        lifespanStatus = false;
        if (blinker)
        {
            blinker.enabled = true;
        }
        Invoke("Destroy", dyingTime);
    }

    /// <summary>
    /// didHit stays false on expiry, so an expired bullet leaves debris only with alwaysDebris.
    /// </summary>
    void Destroy()
    {
        if (didHit || alwaysDebris)
        {
            Instantiate(debris, transform.position, Quaternion.identity);
        }
        ObjectPooler.current.Flash(transform.position);

        gameObject.SetActive(false);
    }

    void OnDisable()
    {
        CancelInvoke();
    }

    void OnTriggerEnter(Collider other)
    {
        // A layer-13 object ends a layer-11 bullet at once, with no damage and no didHit.
        if (gameObject.layer==11 && other.gameObject.layer==13)
        {
            Destroy();
            return;
        }

        if (hitBullets)
        {
            if (other.gameObject.layer == 11) // == PlayerBullet
            {
                ObjectPooler.current.Flash(other.transform.position);
                other.gameObject.SetActive(false);
            }
        }

        // An object on layer 8 gives 1 << 8 = 256, which counts only if that bit is set in mask.
        if (((1 << other.gameObject.layer) & mask) != 0) //if hit any layer in mask
        {
            // Layer 0 objects take no damage but still stop a non-piercing bullet; any other
            // masked object must carry Hitpoints.
            if (other.gameObject.layer != 0 && !osutut.Contains(other.gameObject))
            {
                other.gameObject.GetComponent<Hitpoints>().GotHit(thisHitDamage, "Bullet");
            }

            // Unforgiving bullets record nothing, so a piercing one damages an object each time it
            // re-enters it.
            if (!unforgiving)
            {
                osutut.Add(other.gameObject);
            }

            if (!piercing)
            {
                didHit = true;
                Destroy();
            }
        }
    }
}
