using UnityEngine;

//used by player to shield for a few second after takingn a hit by an enemy

public class PlayerShieldTimer : MonoBehaviour
{
    private float shieldEndsAt;
    public float shieldTime = 1.8f;
    public BoxCollider colli;
    public Blinky blinker;
    private bool shieldOn;

    public void Shield(float duration)
    {
        // A new call replaces the end time, so a shorter duration can cut an active shield short.
        shieldEndsAt = Time.time + duration;
        Invulnerability(true);
    }

    private void Invulnerability(bool status)
    {
        blinker.enabled = status;
        // The collider is off while shielded, so no hits register.
        colli.enabled = !status;
        shieldOn = status;
    }

    void Update()
    {
        if (shieldOn && Time.time > shieldEndsAt)
        {
            Invulnerability(false);
        }
    }
}
