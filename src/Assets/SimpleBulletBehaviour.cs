/*
 * Fast bullet that wraps around the playfield edges and finds its own hits by sweeping a capsule
 * along the path it moved since the last frame. A terrain hit digs a small crater and spawns one
 * rock carrying the removed mass. A player hit takes 5 energy and may credit a kill to the
 * shooter. Any hit destroys the bullet.
 */
using UnityEngine;

public class SimpleBulletBehaviour : BaseBulletBehaviour 
{
	private const int HIT_FORCE = 5;
	private const float EXPLOSION_AMOUNT = -0.05f;
	public GameObject smallRockPrefab;
	public LayerMask bulletMask;
	private Vector3 prevPosition;
	// Use this for initialization
	void Start () 
	{
		this.prevPosition = this.transform.position;
		this.GetComponent<Rigidbody>().AddRelativeForce(50000, 0, 0);
	}

	void Update()
	{
		// Same wraparound as TiledObjectBehaviour, but prevPosition also moves to the new spot so
		// the next sweep does not cross the whole map; e.g. x of 165 becomes -155.
		if(this.transform.position.x < -160)
		{
			this.transform.position = new Vector3(320 + this.transform.position.x, this.transform.position.y, this.transform.position.z);
			this.GetComponent<TrailRenderer>().enabled = false;
			this.prevPosition = this.transform.position;
			this.GetComponent<TrailRenderer>().enabled = true;
		}else
			if(this.transform.position.x > 160)
			{
				this.transform.position = new Vector3(-320 + this.transform.position.x, this.transform.position.y, this.transform.position.z);
				this.GetComponent<TrailRenderer>().enabled = false;
				this.prevPosition = this.transform.position;
				this.GetComponent<TrailRenderer>().enabled = true;
			}
		if(this.transform.position.z < -100)
		{
			this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, 200 + this.transform.position.z);
			this.GetComponent<TrailRenderer>().enabled = false;
			this.prevPosition = this.transform.position;
			this.GetComponent<TrailRenderer>().enabled = true;
		}else
			if(this.transform.position.z > 100)
			{
				this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, -200 + this.transform.position.z);
				this.GetComponent<TrailRenderer>().enabled = false;
				this.prevPosition = this.transform.position;
				this.GetComponent<TrailRenderer>().enabled = true;
			}
		// This frame's displacement; the radius-2 cast spans prevPosition to the current position
		// and runs that length onward, so a fast bullet cannot skip past a collider between
		// frames.
		Vector3 cur = this.transform.position - this.prevPosition;
		RaycastHit hit;
		if(Physics.CapsuleCast(this.prevPosition, this.transform.position, 2, cur.normalized, out hit, cur.magnitude))
		{
			if(hit.collider.tag == "Terrain")
			{
				int x = TerrainBehaviour.TranslateX(hit.point.x);
				int y = TerrainBehaviour.TranslateY(hit.point.z);
				float mass = TerrainBehaviour.instance.ModifyTerrain(y, x, TerrainBehaviour.instance.smallExplosion, EXPLOSION_AMOUNT);
				GameObject rock = (GameObject) Instantiate(this.smallRockPrefab);
				rock.GetComponent<RockBehaviour>().amount = mass;
				rock.transform.position = hit.point;
			}
			if(hit.collider.tag == "Player")
			{
				PlayerController pb = hit.collider.GetComponent<PlayerController>();
				// Kill credit is checked before damage, so energy of 5 or less means this hit is
				// lethal.
				if(pb.playerEnergy <= HIT_FORCE)
					this.bulletOrigin.killsCount += this.bulletOrigin != pb ? 1 : -1;
				pb.playerEnergy -= HIT_FORCE;
			}
			this.GetComponent<Rigidbody>().AddExplosionForce(2.0f, hit.point, 5);
			Destroy(this.gameObject);
		}
		this.prevPosition = this.transform.position;
	}
}
