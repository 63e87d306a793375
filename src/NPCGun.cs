/*
 * Adds an extra gun to an NPC: while its master reports the player close, it spawns myBullet at
 * its own position and the player's height, at most once per fireRate seconds, and stops after
 * game over.
 */
using UnityEngine;

public class NPCGun : MonoBehaviour
{
    public NPC master;
    private float nextFire;
    public GameObject myBullet;
    public float fireRate = 0.3f;

    // Update is called once per frame
    void Update()
    {
        if (!master)
        {
            return;
        }

        if (master.isClose())
        {
            Fire();
        }
    }

    void Fire()
    {
        if (Time.time < nextFire || GameManager.Instance.isGameOver())
        {
            return;
        }

        GameObject missile = Instantiate(myBullet);
        Vector3 newPos = transform.position;
        newPos.y = GameManager.Instance.getPlayerPos().y;
        missile.transform.position = newPos;
        missile.transform.rotation = transform.rotation;
        missile.SetActive(true);

        nextFire = Time.time + fireRate;
    }
}
