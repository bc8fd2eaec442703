/*
 * Spawns the projectile prefab at this position every three seconds, starting three seconds in.
 */
using UnityEngine;

public class Shooter : MonoBehaviour {
	public GameObject projectilePrefab;
	// Use this for initialization
	void Start () {
		InvokeRepeating ("LaunchProjectile", 3, 3);
	}
	
	void LaunchProjectile(){
		Instantiate(projectilePrefab, transform.position, Quaternion.identity);
	}
}
