/*
 * Weapon crate that spins about its z axis and holds a weapon index and five ammo for pickup.
 */
using UnityEngine;

public class CrateBehaviour : MonoBehaviour 
{
	private const int MAX_WEAPON_INDEX = 1;
	public int weaponIndex;
	public int ammoCount;
	void Start () 
	{
		this.weaponIndex = UnityEngine.Random.Range(1, MAX_WEAPON_INDEX);
		this.ammoCount = 5;
	}
	
	void Update () 
	{
		this.transform.Rotate(0, 0, UnityEngine.Time.deltaTime * 100);
	}
}
