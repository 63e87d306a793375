/*
 * After delay seconds, spawns the bomb prefab here with no rotation and deactivates this object.
 */
using UnityEngine;

public class BombPrepare : MonoBehaviour {

    public GameObject bomb;
    public float delay = 0.7f;

    void Start()
    {
        Invoke("Bomb", delay);
    }

    void Bomb()
    {
        Instantiate(bomb, transform.position, Quaternion.identity);
        gameObject.SetActive(false);
    }
}
