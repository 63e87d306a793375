/*
 * Drives an enemy ship. Start fixes per-mode flags and a random cruise speed. Each Update then
 * turns the ship by its movement mode, measures its distance to the player, eases its rigidbody
 * velocity toward cruising or stopping, and fires when close. NPCGun reads the same close flag
 * through isClose. ExternalCtrl freezes all of this until the object is disabled, and Stasis holds
 * the ship still while only the border check runs, which kills the ship once it drifts beyond the
 * border.
 */
using UnityEngine;

public enum NPCMovement
{
    homing,
    sin,
    direct,
    circle
};

public class NPC : MonoBehaviour
{
    public NPCMovement movement = NPCMovement.homing;
    public bool moveToOrigo = false;
    /// <summary>
    /// Set on every unfrozen frame by CheckDistance; it gates firing and, with stopWhenClose,
    /// braking.
    /// </summary>
    private bool close = false;
    [Header("Guns")]
    public bool disableGuns = false;
    private float nextFire;
    public GameObject myBullet;
    public Transform bulletStartPoint;

    private bool stasis;
    private bool externalCtrl;

    // Rotation and homing:
    private bool followPlayer; //asetataan automaattisesti pakon vuoksi
    [Header ("Homing movement")]
    public float homingSpeed = 3.0f;
    // Note: 30 makes ship look at player all the time

    // Sin movement
    [Header("Sin movement")]
    public float sinSpeed = 1.5f;
    public float maxAngle = 50f;
    private float birthTime;
    private Rigidbody rb;
    private Quaternion targetRotation;
    private Vector3 startDir = Vector3.forward;

    // Circle movement
    [Header("Circle movement")]
    public float maxCircleSpeed = 50.0f;
    public float circleShrinkSpeed = 0.4f;
    private float circleSpeed = 10f;
    

    // Generic
    [Header("General"), Space(10)]
    public float minSpeed = 30.0f;
    public float maxSpeed = 50.0f;
    private float speed = 30.0f;
    public int closeDistance = 70; // if closer than this, stop moving
    public bool stopWhenClose = true;
    public float acceleration = 3.0f;
    public float fireRate = 0.3f;

    public void ExternalCtrl()
    {
        externalCtrl = true;
    }

    private void OnDisable()
    {
        externalCtrl = false;
    }

    private void OnEnable()
    {
        // Captured on every enable, so a reused ship restarts its sine sweep around the direction
        // it faces when activated.
        birthTime = Time.time;
        startDir = transform.forward;
    }

    // Use this for initialization
    void Start()
    {
        switch (movement)
        {
            case NPCMovement.homing:
                followPlayer = true;
                // Clamped to at least 1, so a homing ship always turns.
                if (homingSpeed < 1.0f)
                {
                    homingSpeed = 1.0f;
                }
                break;
            case NPCMovement.direct:
                // Only homing keeps stopWhenClose; the other modes never stop near the player.
                homingSpeed = 0;
                followPlayer = false;
                stopWhenClose = false;
                break;
            case NPCMovement.sin:
                followPlayer = false;
                stopWhenClose = false;
                break;
            case NPCMovement.circle:
                followPlayer = false;
                stopWhenClose = false;
                // The circle starts 90 degrees off the spawn heading.
                transform.Rotate(-90.0f * Vector3.up);
                break;
        }

        if (myBullet == null)
        {
            disableGuns = true;
        }

        stasis = false;
        if (bulletStartPoint == null)
        {
            bulletStartPoint = transform;
        }

        // Needs a Rigidbody; calling Rotate below applies the mode's heading before the first
        // Update.
        rb = GetComponent<Rigidbody>();
        rb.useGravity = false;

        // With the defaults the speed falls between 30 and 50.
        speed = Random.Range(minSpeed, maxSpeed);

        Rotate();
    }


    // Update is called once per frame
    void Update()
    {
        if (externalCtrl)
        {
            return;
        }

        if (stasis)
        {
            // Zeroed every frame, so the ship stays put even after collisions.
            rb.velocity = Vector3.zero;

            CheckBorderDistance();
            return;
        }

        Rotate();
        
        CheckDistance();
        Move();

        if (disableGuns==false && close)
        {
            Fire();
        }
    }

    void Rotate()
    {
        switch (movement)
        {
            case NPCMovement.homing:
                if (moveToOrigo)
                {
                    targetRotation = Quaternion.LookRotation(GameManager.Instance.getCurrentOrigo() - transform.position);
                } else
                {
                    targetRotation = Quaternion.LookRotation(GameManager.Instance.getPlayerPos() - transform.position);
                }
                // Dropping the x and z parts keeps only the yaw, so the ship stays level.
                targetRotation.x = 0;
                targetRotation.z = 0;
                if (homingSpeed > 0)
                {
                    // Each frame closes homingSpeed * deltaTime of the gap: 3 * 0.016 is about 5%
                    // at 60 fps.
                    transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, homingSpeed * Time.deltaTime);
                }
                break;
            case NPCMovement.direct:
                break;
            case NPCMovement.sin:
                // The heading swings up to maxAngle either side of startDir; sinSpeed 1.5 gives
                // one full sweep every 2π/1.5, about 4.2 seconds.
                float angle = Mathf.Sin((Time.time - birthTime) * sinSpeed) * maxAngle;
                targetRotation = Quaternion.LookRotation(startDir) * Quaternion.Euler(0, angle, 0);
                targetRotation.x = 0;
                targetRotation.z = 0;
                transform.rotation = targetRotation;
                break;
            case NPCMovement.circle:
                // The turn rate eases from 10 toward maxCircleSpeed degrees per second, and at a
                // constant forward speed a faster turn draws a tighter circle.
                circleSpeed = Mathf.Lerp(circleSpeed, maxCircleSpeed, Time.deltaTime * circleShrinkSpeed);
                transform.Rotate(circleSpeed * Vector3.up * Time.deltaTime);
                break;
        }
    }

    void CheckDistance()
    {
        Vector3 toPlayer = (GameManager.Instance.getPlayerPos() - transform.position);
        float sqrDist = toPlayer.sqrMagnitude;
        // Comparing squares avoids a square root: 70 gives 4900.
        if (sqrDist < closeDistance * closeDistance)
        {
            close = true;
        } else
        {
            close = false;
        }
    }

    void CheckBorderDistance()
    {
        // Runs only in stasis; the ship takes 999 damage once it is more than border radius + 3
        // from the origin.
        float curBorder = GameManager.Instance.getCurrentBorderRadius()+3; //+x use to widen
        Vector3 toOrigo = (GameManager.Instance.getCurrentOrigo()  - transform.position);
        float sqrDist = toOrigo.sqrMagnitude;
        if (sqrDist > curBorder * curBorder)
        {   
            GetComponent<Hitpoints>().GotHit(999, "CheckBorderDistance");
        }
    }

    void Move()
    {
        if (stopWhenClose)
        {
            if (!close && !GameManager.Instance.isGameOver())
            {
                // Velocity moves acceleration * deltaTime of the way toward the target each frame,
                // so speed changes smoothly.
                rb.velocity = Vector3.Lerp(rb.velocity, transform.forward * speed, Time.deltaTime * acceleration);
            }
            else
            {
                rb.velocity = Vector3.Lerp(rb.velocity, Vector3.zero, Time.deltaTime * acceleration);
            }
        }
        else
        {
            if (!GameManager.Instance.isGameOver())
            {
                rb.velocity = Vector3.Lerp(rb.velocity, transform.forward * speed, Time.deltaTime * acceleration);
            }
            else
            {
                // After game over this path brakes at rate deltaTime alone, slower than the
                // braking above.
                rb.velocity = Vector3.Lerp(rb.velocity, Vector3.zero, Time.deltaTime);
            }
        }
    }

    public void Stasis(bool status)
    {
        stasis = status;
    }

    void Fire()
    {
        if (Time.time < nextFire || GameManager.Instance.isGameOver())
        {
            return;
        }

        GameObject missile = Instantiate(myBullet);
        Vector3 newPos = bulletStartPoint.position;
        // The bullet takes the player's height, so shots travel in the player's plane.
        newPos.y = GameManager.Instance.getPlayerPos().y;
        missile.transform.position = newPos;
        missile.transform.rotation = bulletStartPoint.rotation;
        missile.SetActive(true);

        // A fireRate of 0.3 allows at most about 3.3 shots per second.
        nextFire = Time.time + fireRate;
    }

    public bool isClose()
    {
        return close;
    }
}
