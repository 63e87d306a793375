/*
 * When enabled, shakes the camera, then flashes at every collider within the game manager's bomb
 * radius whose layer is in mask. Each such collider takes damage through its Hitpoints, or has its
 * object deactivated if it has none.
 */
using UnityEngine;

public class Bomb : MonoBehaviour
{
    public LayerMask mask;
    private float radius = 120f;
    public int damage = 20;

    private void OnEnable()
    {
        radius = GameManager.Instance.getSpecialBombRadius();

        GameManager.Instance.ShakeCamera();
        Collider[] colliders = Physics.OverlapSphere(transform.position, radius);

        for (int i = 0; i < colliders.Length; i++)
        {
            // OverlapSphere gets no mask here, so layers are filtered by this bit test: for
            // example, layer 8 passes only if bit 256 is set in mask.
            if (((1 << colliders[i].gameObject.layer) & mask.value) != 0)
            {
                ObjectPooler.current.Flash(colliders[i].transform.position);
                if (colliders[i].gameObject.GetComponent<Hitpoints>())
                    colliders[i].gameObject.GetComponent<Hitpoints>().GotHit(damage, "BOMB");
                else
                    colliders[i].gameObject.SetActive(false);
            }
        }
    }
}
