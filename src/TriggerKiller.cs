/*
 * Makes this trigger deal damage to colliders on the masked layers and lose durability from them.
 * In enter mode, each contact gives one hit to the other object's Hitpoints component, at most
 * once per damageRate seconds. In stay mode, contact only wears this object down over time. With
 * useHitpoints set, each such event costs one hitpoint, and at zero the object is deactivated.
 */
using UnityEngine;

public class TriggerKiller : MonoBehaviour {
    public LayerMask mask = -1;
    private float damageRate = 0.15f;
    private float nextDamage;
    public bool useHitpoints;
    public bool destroyerKillsMe;
    public int hitpoints = 5;
    public bool overkill;
    public bool countEnemyHits;
    private int enemyHits;

    public bool useTriggerStay;
    private float stayed;
    public float stayTreshold = 0.9f;

    void Start() {
        enemyHits = 0;
    }

    void OnTriggerEnter(Collider other) {
        if ((mask.value & 1 << other.gameObject.layer) != 0) {
            // Any new masked contact restarts the stay timer, in either mode.
            stayed = 0f;

            // In stay mode, entering deals no damage. The 0.15 second cooldown also drops further
            // hits from contacts that arrive together.
            if ( useTriggerStay || Time.time < nextDamage ) {
                return;
            }
            nextDamage = Time.time + damageRate;
            other.gameObject.GetComponent<Hitpoints>().GotHit(1, "Bullet");

            if (useHitpoints) {
                hitpoints--;
                if (hitpoints < 1) {
                    this.gameObject.SetActive(false);
                }
            }
        }
    }

    void OnTriggerStay(Collider other) {
        if (useTriggerStay && (mask.value & 1 << other.gameObject.layer) != 0) {
            
            // The stay time adds up across all touching colliders; each threshold reached costs one
            // hitpoint and starts the count again.
            stayed += Time.deltaTime;
            if (stayed < stayTreshold) {
                return;
            }
            stayed = 0f;

            if (useHitpoints) {
                hitpoints--;
                if (hitpoints < 1) {
                    this.gameObject.SetActive(false);
                }
            }
        }
    }
}
