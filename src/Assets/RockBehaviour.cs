/*
 * Debris rock: five seconds after Start it puts its carried terrain amount back as a small bump at
 * its position, then destroys itself.
 */
using UnityEngine;

public class RockBehaviour : TiledObjectBehaviour
{
	private const float AMOUNT_DIV = 1.0f / 75;
	private const float TTL = 5;
	private float startTime;
	public float amount;
	// Use this for initialization
	void Start () 
	{
		this.startTime = Time.time;
	}

	// Update is called once per frame
	void Update () 
	{
		base.Update();
		if(Time.time > this.startTime + TTL)
		{
			// The amount is scaled by 1/75 before it is used as the stamp multiplier.
			TerrainBehaviour.instance.ModifyTerrain(TerrainBehaviour.TranslateY(this.transform.position.z), TerrainBehaviour.TranslateX(this.transform.position.x), TerrainBehaviour.instance.smallExpansion, this.amount * RockBehaviour.AMOUNT_DIV);
			DestroyObject(this.gameObject);
		}
	}
}
