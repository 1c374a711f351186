/*
 * Rocket pushed forward by a relative force in Start. On collision it carves a big crater,
 * scatters rocks that carry the removed terrain and damages nearby players.
 */
using UnityEngine;

public class RocketBehaviour : BaseBulletBehaviour 
{
	private const int ROCK_COUNT = 6;
	private const float EXPLOSION_AMOUNT = -0.5f;
	private const int HIT_FORCE = 25;
	public GameObject rockPrefab;
	public LayerMask playerMask;
	// Use this for initialization
	void Start () 
	{
		this.GetComponent<Rigidbody>().AddRelativeForce(10000, 0, 0);
	}

	void OnCollisionEnter(Collision other)
	{
		Vector3 pos = other.contacts[0].point;
		int x = TerrainBehaviour.TranslateX(pos.x);
		int y = TerrainBehaviour.TranslateY(pos.z);
		float mass = TerrainBehaviour.instance.ModifyTerrain(y, x, TerrainBehaviour.instance.bigExplosion, EXPLOSION_AMOUNT);
		for(int i = 0; i < ROCK_COUNT; i++)
		{
			GameObject rock = (GameObject) Instantiate(this.rockPrefab);
			// The removed mass is split evenly, so each of the six rocks carries a sixth.
			rock.GetComponent<RockBehaviour>().amount = mass / ROCK_COUNT;
			rock.transform.position = new Vector3(pos.x + Random.Range(-1f, 1f) * 10, 0, pos.z + Random.Range(-1f, 1f) * 10);
		}
		// Players within radius 35 of the contact lose 25 energy each. The shooter gains a kill
		// for a lethal hit on another player and loses one for hitting itself.
		RaycastHit[] hits = Physics.SphereCastAll(pos, 35, Vector3.forward, 1, playerMask);
		foreach(RaycastHit hit in hits)
		{
			PlayerController pb = hit.collider.GetComponent<PlayerController>();
			if(pb.playerEnergy <= HIT_FORCE)
				this.bulletOrigin.killsCount += this.bulletOrigin != pb ? 1 : -1;
			pb.playerEnergy -= HIT_FORCE;
		}
		this.GetComponent<Rigidbody>().AddExplosionForce(5, other.contacts[0].point, 25);
		Destroy(this.gameObject);
	}
	// Update is called once per frame
	public override void Update () 
	{
		base.Update();
	}
}
