/*
 * Player avatar that reads its own input axes and buttons each frame to walk, aim, fly a jetpack
 * and fire weapons from the weapons array. The ammo, energy and kills setters refresh the
 * on-screen text. At zero energy the energy setter respawns the player through the terrain
 * singleton. Crate pickups change the weapon and ammo.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : TiledObjectBehaviour 
{
	/// <summary>
	/// One weapon slot picked by weaponIndex; running out of ammo drops the player back to index 0.
	/// </summary>
	[System.Serializable]
	public struct WeaponDefinition
	{
		public GameObject bulletPrefab;
		public bool infiniteAmmo;
		public float initDistance;
		public float coolDownTime;
		public bool continousFire;
		public AudioSource fireSnd;
	}
	private const float WALK_FORCE = 15000.0f;
	private const float MAX_X_FORCE = 100.0f;
	private const float JUMP_FORCE = -4000.0f;
	private const float JETPACK_FORCE = -10000.0f;
	private const float MIN_ANGLE = -80.0f;
	private const float MAX_ANGLE = 80.0f;
	private const float ANGLE_CHANGE_SPEED = 200.0f;
	/// <summary>
	/// Seconds of jetpack thrust in a full tank; fuel drains at 1 per second and refills at half
	/// that rate.
	/// </summary>
	private const float FUEL_MAX = 2.0f;
	/// <summary>
	/// Start appends this to the input names, so each player reads its own set.
	/// </summary>
	public string postfix = string.Empty;
	public Transform target;
	public int weaponIndex;
	public Text txtPlayer;
	public int playerIndex = 0;
	public AudioSource hitSnd;
	public AudioSource deathSnd;
	public AudioSource reloadSnd;
	private bool initialized = false;
	private float lastTimeWeaponFired;
	private float fuelLevel = FUEL_MAX;
	private bool facingLeft = true;
	private string hAxis;
	private string vAxis;
	private string btn1;
	private string btn2;
	private string btn3;
	private bool onPlatform = false;
	private float angle;
	private int _ammoCount;
	private int _playerEnergy;
	private int _killsCount;
	public int ammoCount
	{
		get
		{
			return this._ammoCount;
		}
		set
		{
			this._ammoCount = value;
			this.UpdateText();
		}
	}
	/// <summary>
	/// Zero or less plays the death sound and respawns; any other value plays the hit sound unless
	/// it is already playing.
	/// </summary>
	public int playerEnergy
	{
		get
		{
			return this._playerEnergy;
		}
		set
		{
			this._playerEnergy = value;
			if(this._playerEnergy <= 0)
			{
				this.deathSnd.Play();
				this.DieAndRespawn();
			}else
				if(!this.hitSnd.isPlaying)
					this.hitSnd.Play();
			this.UpdateText();
		}
	}
	public int killsCount
	{
		get
		{
			return this._killsCount;
		}
		set
		{
			this._killsCount = value;
			this.UpdateText();
		}
	}
	public WeaponDefinition[] weapons;
	private UnityEngine.Light light;
	private UnityEngine.ParticleSystem psJetpack;
	// Use this for initialization
	void Start () 
	{
		this.psJetpack = this.GetComponent<ParticleSystem>();
		this.psJetpack.enableEmission = false;
		this.light = this.GetComponent<Light>();
		this.hAxis = "Horizontal" + this.postfix;
		this.vAxis = "Vertical" + this.postfix;
		this.btn1 = "Fire1" + this.postfix;
		this.btn2 = "Fire2" + this.postfix;
		this.btn3 = "Fire3" + this.postfix;
	}

	void Awake()
	{

	}

	/// <summary>
	/// Writes the backing field rather than the property, so the reset to 100 neither reenters the
	/// setter nor plays a hit sound.
	/// </summary>
	void DieAndRespawn()
	{
		this._playerEnergy = 100;
		this.weaponIndex = 0;
		this.ammoCount = 0;
		this.transform.position = TerrainBehaviour.instance.FindPlayerPlacement();
	}

	void UpdateText()
	{
		this.txtPlayer.text = "Player " + this.playerIndex.ToString() + "\nEnergy: " + this.playerEnergy.ToString() + "\nKills: " + this.killsCount.ToString() + "\nAmmo: " + this.ammoCount.ToString();
	}

	void OnTriggerEnter(Collider other)
	{
		print("dupa");
		if(other.tag == "Crate")
		{
			CrateBehaviour cb = other.GetComponent<CrateBehaviour>();
			// The same weapon adds the crate's ammo and a different one replaces it; e.g. 3 ammo
			// plus a matching 5-ammo crate gives 8.
			if(this.weaponIndex == cb.weaponIndex)
				this.ammoCount += cb.ammoCount;
			else
				this.ammoCount = cb.ammoCount;
			this.weaponIndex = cb.weaponIndex;
			this.reloadSnd.Play();
			this.UpdateText();
			Destroy(other.gameObject);
		}
	}

	public override void Update () 
	{
		// Respawn waits for the first Update, by which point TerrainBehaviour.Start has set the
		// singleton and generated the heights.
		if(!this.initialized)
		{
			this.initialized = true;
			this.DieAndRespawn();
			this.UpdateText();
		}
		base.Update();
		rigidbody.AddForce(Vector3.left * Input.GetAxis(this.hAxis) * Time.deltaTime * WALK_FORCE);
		// Caps horizontal speed at ±100 once the walk force has been added.
		rigidbody.velocity = new Vector3(Mathf.Clamp(rigidbody.velocity.x, -MAX_X_FORCE, MAX_X_FORCE), rigidbody.velocity.y, rigidbody.velocity.z);
		if(Input.GetAxis(this.hAxis) < -0.1f)
			this.facingLeft = true;
		this.angle = Mathf.Clamp(angle - Input.GetAxis(this.vAxis) * Time.deltaTime * ANGLE_CHANGE_SPEED, MIN_ANGLE, MAX_ANGLE);
		if(Input.GetAxis(this.hAxis) > 0.1f)
			this.facingLeft = false;

		// Thrust goes along negative z only while fuel remains; an empty 2-second tank takes 4
		// seconds to refill.
		if(Input.GetButton(this.btn1) && this.fuelLevel > 0)
		{
			rigidbody.AddForce(Vector3.forward * Time.deltaTime * JETPACK_FORCE);
			this.fuelLevel -= Time.deltaTime;
			this.psJetpack.enableEmission = true;
		}else
		{
			this.fuelLevel += Time.deltaTime / 2;
			if(this.fuelLevel > FUEL_MAX)
				this.fuelLevel = FUEL_MAX;
			this.psJetpack.enableEmission = false;
		}
		// Rotates the left vector around y by the aim angle, then mirrors its x when facing left.
		Vector3 aim = (Quaternion.Euler(0, this.angle, 0) * Vector3.left);
		if(this.facingLeft)
			aim = new Vector3(-aim.x, aim.y, aim.z);
		// The aim target sits 25 units out along the aim and 100 units up.
		this.target.position = this.transform.position + aim * 25 + Vector3.up * MAX_X_FORCE;
		WeaponDefinition weapon = this.weapons[this.weaponIndex];
		if(Time.time > this.lastTimeWeaponFired + weapon.coolDownTime)
		{
			// Continuous weapons fire while the button is held; others fire once per press.
			if(Input.GetButtonDown(this.btn2) || (weapon.continousFire && Input.GetButton(this.btn2)))
			{
				GameObject bullet = (GameObject) Instantiate(weapon.bulletPrefab);
				bullet.transform.position = this.transform.position + aim * weapon.initDistance;
				bullet.transform.rotation = Quaternion.Euler(0, this.facingLeft ? -angle : 180 + angle, 0);
				bullet.GetComponent<BaseBulletBehaviour>().bulletOrigin = this;
				this.lastTimeWeaponFired = Time.time;
				weapon.fireSnd.Play();
				// Muzzle flash: the range jumps to 20, then the Lerp at the end of each Update
				// decays it toward zero.
				this.light.range = 20;
				if(!weapon.infiniteAmmo)
				{
					this.ammoCount -= 1;
					if(this.ammoCount <= 0)
					{
						this.ammoCount = 0;
						this.weaponIndex = 0;
					}
					this.UpdateText();
				}
					
			}
		}
		this.light.range = Mathf.Lerp(this.light.range, 0.0f, Time.deltaTime * 2);
	}
}
