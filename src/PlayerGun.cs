/*
 * Fires the player's weapon. Start passes bullet settings to ObjectPooler, and Update runs once
 * per fireRate interval while the game is running. MyTargetingMode picks a direction or a tesla
 * strike. Fire turns the gun and spawns one to three bullets by fire mode, and CreateBullet places
 * each pooled bullet, adds homing and activates it.
 */
using UnityEngine;

public class PlayerGun : MonoBehaviour
{
    //malli: ObjectPooler
    public enum TargetingMode { autoTarget, autoFrontSide, forward };
    public TargetingMode myTargetingMode;
    public enum FireMode { single, doubleFire, triple };
    public FireMode myFireMode;
    public float fireRate = 0.14f;
    private float nextFire;

    public int bulletSpeed = 70;
    public int damagePerBullet = 1;
    public bool homingBullet;
    public bool laser;

    public bool tesla;
    public Salama teslaBeam;

    private Transform gunTransform;

    void Start()
    {
        gunTransform = transform;
        ObjectPooler.current.PlayerBulletSettings(bulletSpeed, damagePerBullet, homingBullet, laser);
    }

    // Update is called once per frame
    void Update()
    {
        // Game over or a stop skips firing without advancing nextFire, so shooting resumes at
        // once.
        if (GameManager.Instance.isGameOver() || GameManager.Instance.isStopped())
        {
            return;
        }

        if (Time.time > nextFire)
        {
            MyTargetingMode();
            // The interval is spent even when no target was found; a fireRate of 0.14 gives about
            // seven volleys a second.
            nextFire = Time.time + fireRate;
        }
    }

    void MyTargetingMode()
    {
        switch (myTargetingMode)
        {
            case TargetingMode.autoTarget:
                {
                    if (GameManager.Instance.getEnemyTarget()!=null)
                    {
                        Fire(GameManager.Instance.getEnemyTarget().position - gunTransform.position);
                    }
                break;
                }
            case TargetingMode.autoFrontSide:
                {
                    Transform target = GameManager.Instance.getEnemyTargetFront();
                    if (target != null)
                    {
                        if (tesla)
                        {
                            // Tesla mode fires no bullets and plays no gun sound: it draws the
                            // beam and deals a fixed 5 damage directly.
                            teslaBeam.Strike(GameManager.Instance.getEnemyTargetFront(), 0.25f);
                            target.gameObject.GetComponent<Hitpoints>().GotHit(5, "Bullet");
                        } else
                        {
                            Fire(target.position - gunTransform.position);
                        }
                    }
                break;
                }
            case TargetingMode.forward:
                {
                    Fire(gunTransform.forward);
                break;
                }
        }
    }

    void Fire(Vector3 suunta)
    {
        // A zero vector occurs when the target sits at the gun's position, which leaves no
        // direction to face.
        if (suunta==Vector3.zero)//if fire straight up
        {
            return;
        }

        gunTransform.rotation = Quaternion.LookRotation(suunta);
        switch (myFireMode)
        {
            case FireMode.single:
                {
                    CreateBullet(gunTransform.position, gunTransform.rotation);
                    break;
                }
            case FireMode.doubleFire:
                {
                    // The two bullets start 4 units to each side along the gun's right axis and
                    // fly parallel.
                    CreateBullet(gunTransform.position - gunTransform.right * 4, gunTransform.rotation);
                    CreateBullet(gunTransform.position + gunTransform.right * 4, gunTransform.rotation);
                    break;
                }
            case FireMode.triple:
                {
                    // The side shots aim at the direction plus or minus 10 units of right, so the
                    // spread depends on its length: a target 50 units away gives about 11 degrees,
                    // while forward mode's unit vector gives about 84.
                    CreateBullet(gunTransform.position, Quaternion.LookRotation(suunta - gunTransform.right * 10));
                    CreateBullet(gunTransform.position, gunTransform.rotation);
                    CreateBullet(gunTransform.position, Quaternion.LookRotation(suunta + gunTransform.right * 10));
                    break;
                }
        }

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlayerGun();
        }

    }

    void CreateBullet(Vector3 pos, Quaternion rot)
    {
        // When the pool returns null, this bullet is skipped.
        GameObject missile = ObjectPooler.current.GetPlayerBullet();
        if (missile == null)
        {
            return;
        }

        missile.transform.position = pos;
        missile.transform.rotation = rot;
        if (homingBullet)
        {
            // Homing locks onto the closest enemy, which may differ from the aimed-at target.
            GameObject newTarget = GameManager.Instance.FindClosestEnemy();
            if (newTarget != null)
            {
                missile.GetComponent<BulletMovement>().SetHoming(newTarget.transform);
            }
        }
        // Activated last, so the bullet starts with its final position, rotation and homing
        // target.
        missile.SetActive(true);
    }

    void Developer() //Used for debugging, etc.
    {
    }
}
