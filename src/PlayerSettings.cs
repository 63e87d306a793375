/*
 * Pushes the ship tuning values set in the inspector to GameManager and ObjectPooler once at
 * Start; missileCount sets both the maximum target count and the pooler's missile count.
 */
using UnityEngine;

public class PlayerSettings : MonoBehaviour
{
    [Space(10), TextArea]
    public string ohje;
    public int speed = 60;
    public float acceleration = 4.7f;
    public int rotationSpeed = 220;
    public int firingRange = 100;
    public int bombRadius = 120;
    public int missileCount = 4;

    void Start()
    {
        GameManager.Instance.SetPlayerSpeed(speed, acceleration);
        GameManager.Instance.SetPlayerRotSpeed(rotationSpeed);
        GameManager.Instance.SetPlayerFiringRange(firingRange);
        GameManager.Instance.SetPlayerBombRadius(bombRadius);
        GameManager.Instance.SetMaxTargetCount(missileCount);
        ObjectPooler.current.SetMissileCount(missileCount);
    }
}
