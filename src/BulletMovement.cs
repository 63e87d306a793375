/*
 * Moves a bullet's rigidbody in a style chosen on each enable. A straight bullet gets one forward
 * impulse, optionally weaving on a sine wave. A homing or rotating bullet eases toward a random
 * full speed and starts turning after homingDelay. Plain player bullets read their speed, homing
 * and laser settings from the pooler, and a laser spawns tmp and deactivates at once. Once the
 * lifespan reported by BulletDestroyScript runs out, the bullet slows and turns to face its
 * velocity. Freeze stops all movement until the next enable.
 */
using UnityEngine;

public class BulletMovement : MonoBehaviour
{
    public Rigidbody rb;
    public Transform myTransform;
    public bool powerupBullet, enemy, missile, closestEnemy, homing, justRotate;

    public float maxHomingSpeed = 10;
    private float setMaxHomingSpeed;
    /// <summary>
    /// On each enable homingSpeed restarts from this value, and it eases toward maxHomingSpeed once
    /// homing activates.
    /// </summary>
    private float initHomingSpeed = 3.0f;
    private float homingSpeed = 3.5f;
    public float homingDelay = 0.5f;
    public bool homingActivated;

    private Transform myTarget;

    private Quaternion targetRotation;
    public float unsharpness = 4;
    private bool isDeactivated, frozen;
    private BulletDestroyScript bulletScript;

    public bool useSinWave;
    public bool laser;

    public GameObject tmp;

    private float speed = 1;
    public int minSpeed = 50;
    public int maxSpeed = 70;
    private float fullSpeed = 50;
    private float acceleration = 10f;
    public float waveAmplitude = 15, waveSpeed = 20;

    void Awake()
    {
        setMaxHomingSpeed = maxHomingSpeed;
    }

    void OnEnable()
    {
        frozen = false;

        if (!powerupBullet && !missile && !enemy)
        {
            maxSpeed = ObjectPooler.current.GetPlayerBulletSpeed();
            homing = ObjectPooler.current.isPlayerBulletHoming();
            laser = ObjectPooler.current.isPlayerBulletLaser();
        }

        // A non-homing bullet gets zero turn speed; a homing one gets its set turn speed back.
        maxHomingSpeed = homing ? setMaxHomingSpeed : 0;

        if (laser)
        {
            // A laser replaces the bullet: tmp is spawned at the bullet's pose, and the bullet
            // deactivates before any motion setup.
            Instantiate(tmp, transform.position, transform.rotation);
            gameObject.SetActive(false);
            return;
        }

        isDeactivated = false;
        // With int arguments Random.Range excludes the maximum, so the defaults give 50 to 69.
        fullSpeed = Random.Range(minSpeed, maxSpeed);

        if (homing)
        {
            if (enemy)
            {
                // Enemy bullets home on the player.
                SetHoming(GameManager.Instance.getPlayerTransform());
            }
            else if (closestEnemy)
            {
                GameObject enemy = GameManager.Instance.FindClosestEnemy();

                if (enemy != null)
                    SetHoming(enemy.transform);
            }
        }

        if (!bulletScript)
            bulletScript = gameObject.GetComponent<BulletDestroyScript>();

        homingSpeed = initHomingSpeed;
        homingActivated = false;

        // Spread jitter: turns the bullet up to ±unsharpness degrees (±4 by default) by a sine of
        // the current time.
        if (unsharpness > 0)
            myTransform.Rotate(Vector3.up * (Mathf.Sin(Time.time * 15) * unsharpness));

        rb.isKinematic = true;
        rb.isKinematic = false;
        rb.useGravity = false;

        // Straight bullets get a single impulse of maxSpeed. Homing and rotating bullets wait
        // homingDelay (0.5 s by default) before ActivateHoming lets them turn.
        if (!homing && !justRotate)
            rb.AddForce(myTransform.forward * maxSpeed, ForceMode.Impulse);
        else
            Invoke("ActivateHoming", homingDelay);
    }

    public void SetHoming(Transform homingTarget)
    {
        homingSpeed = initHomingSpeed;
        homing = true;
        myTarget = homingTarget;
        speed = 0;
        homingActivated = false;
    }

    void SinWave()
    {
        // Forward speed is fixed at maxSpeed, with a sideways sine of amplitude 15 at 20 radians
        // per second, overwriting the physics velocity each frame.
        rb.velocity = myTransform.forward * maxSpeed + myTransform.right * waveAmplitude * Mathf.Sin(Time.time * waveSpeed);
    }

    void Update()
    {
        if (laser || frozen) return;

        // Once the lifespan is over, velocity is cut by 10% one time, and after that the bullet
        // only turns to face its motion.
        if (!bulletScript.isLifespanLeft())
        {
            if (!isDeactivated)
            {
                isDeactivated = true;
                rb.velocity *= 0.9f;
            }

            // rotate towards velocity smoothly

            targetRotation = Quaternion.LookRotation(rb.velocity);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, homingSpeed * Time.deltaTime);

            return;
        }
        if (rb == null)
        { //If there is no Rigidbody attached to the prefab
            return;
        }

        if (!homing && !justRotate)
        {
            if (useSinWave) SinWave();
            return;
        }

        // Before homing activates, justRotate bullets spin at maxHomingSpeed degrees per second,
        // which OnEnable set to 0 unless homing is on.
        if (justRotate && !homingActivated)
            transform.Rotate(Vector3.up * maxHomingSpeed * Time.deltaTime);

        // From 0, speed closes about a sixth of the gap to fullSpeed per frame at 60 fps
        // (acceleration 10 × 1/60).
        speed = Mathf.Lerp(speed, fullSpeed, Time.deltaTime * acceleration);

        if (homingActivated)
        {
            if (justRotate)
                homingSpeed = Mathf.Lerp(homingSpeed, maxHomingSpeed, Time.deltaTime * 5f);
            else
                homingSpeed = Mathf.Lerp(homingSpeed, maxHomingSpeed, Time.deltaTime);
            RotateTowardsTarget();
        }

        Move();
    }

    private void RotateTowardsTarget()
    {
        // A lost or inactive target is replaced by the closest enemy. With no enemy left, the
        // bullet destroys itself. Either way, turning resumes next frame.
        if (myTarget == null || !myTarget.gameObject.activeSelf)
        {
            GameObject enemy = GameManager.Instance.FindClosestEnemy();
            if (enemy != null)
            {
                myTarget = enemy.transform;
            }
            else if (bulletScript)
            {
                bulletScript.SelfDestruction();
            }
            return;
        }
        // Enemy bullets turn at most homingSpeed degrees per second and stop turning after game
        // over. Player bullets slerp by homingSpeed × deltaTime of the remaining angle, so they
        // turn fastest when far off target.
        if (enemy)
        {
            if (!GameManager.Instance.isGameOver())
            {
                Quaternion targetSeeker = Quaternion.LookRotation((myTarget.position - transform.position), Vector3.up);
                transform.rotation = Quaternion.RotateTowards(transform.rotation, targetSeeker, homingSpeed * Time.deltaTime);
            }
        }
        else
        {
            targetRotation = Quaternion.LookRotation(myTarget.position - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, homingSpeed * Time.deltaTime);
        }
    }

    void JustRotate()
    {
        if (!justRotate) return;
        transform.Rotate(Vector3.up * 100 * Time.deltaTime);
    }

    void Move()
    {

        // Velocity blends toward the current facing at speed, so turns bend the path instead of
        // snapping it.
        rb.velocity = Vector3.Lerp(rb.velocity, transform.forward * speed, Time.deltaTime * acceleration);
    }

    void ActivateHoming()
    {
        homingActivated = true;
    }

    public void Freeze()
    {
        frozen = true;
        bool original = rb.isKinematic;
        rb.isKinematic = true;
        rb.isKinematic = original;
        // Velocity is zeroed, and Update skips all movement until the next OnEnable clears frozen.
        rb.velocity = Vector3.zero;
    }
}
