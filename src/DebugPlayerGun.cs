/*
 * Fires bullet prefabs from this object's position every fireRate seconds, with number keys 1 to 9
 * picking which prefab is used. Prefab 0 fires straight ahead, and any other choice fires a
 * three-way spread. Each shot instantiates a new copy of the prefab, aimed along its direction.
 */
using UnityEngine;

public class DebugPlayerGun : MonoBehaviour 
{
	public GameObject[] bulletPrefabs;

	private float nextFire;
	public float fireRate = 0.4f;
	private int currentBullet = 0;

	private Transform playerTransform;

	void Start () 
	{
		playerTransform = transform;
	}

	void Update()
	{		
		ChangeBullet();

		if(Time.time > nextFire)
		{
			if(currentBullet == 0)
				Fire (playerTransform.forward);
			else
				TripleFire(playerTransform.forward, playerTransform.forward - playerTransform.right * 0.3f, playerTransform.forward + playerTransform.right * 0.3f);

			nextFire = Time.time + fireRate;
		}
	}

	private void ChangeBullet()
	{
		if(Input.GetKeyDown(KeyCode.Alpha1))
		{
			currentBullet = 0;
		}
		if(Input.GetKeyDown(KeyCode.Alpha2))
		{
			currentBullet = 1;
		}
		if(Input.GetKeyDown(KeyCode.Alpha3))
		{
			currentBullet = 2;
		}
		if(Input.GetKeyDown(KeyCode.Alpha4))
		{
			currentBullet = 3;
		}
		if(Input.GetKeyDown(KeyCode.Alpha5))
		{
			currentBullet = 4;
		}
		if(Input.GetKeyDown(KeyCode.Alpha6))
		{
			currentBullet = 5;
		}
		if(Input.GetKeyDown(KeyCode.Alpha7))
		{
			currentBullet = 6;
		}
		if(Input.GetKeyDown(KeyCode.Alpha8))
		{
			currentBullet = 7;
		}
		if(Input.GetKeyDown(KeyCode.Alpha9))
		{
			currentBullet = 8;
		}

		// A key beyond the prefab count, such as 9 with four prefabs, resets the choice to prefab
		// 0.
		if(currentBullet < 0 || currentBullet >= bulletPrefabs.Length)
			currentBullet = 0;
	}

	void Fire(Vector3 suunta)
	{		
		if(suunta == Vector3.zero)
			return;

		GameObject go = GetPlayerBullet();
		if(go == null)
			return;
				
		go.transform.position = playerTransform.position;
		go.transform.rotation = Quaternion.LookRotation(suunta);			
		go.SetActive(true);
	}

	void TripleFire(Vector3 suunta, Vector3 suunta2, Vector3 suunta3)
	{
		Fire (suunta);
		Fire (suunta2);
		Fire (suunta3);
	}


	
	private GameObject GetPlayerBullet()
	{
		return Instantiate(bulletPrefabs [currentBullet]);
	}
}
