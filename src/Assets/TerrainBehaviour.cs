/*
 * Owns the terrain heightmap and exposes itself through a static singleton. It generates tileable
 * Perlin heights and applies crater or bump stamps that other scripts request in grid coordinates
 * from TranslateX and TranslateY. It spawns a crate at a random low spot every 15 seconds and
 * places respawning players the same way.
 */
using UnityEngine;

public class TerrainBehaviour : MonoBehaviour 
{
	private const float CRATE_TIME_INTERVAL = 15;
	public static TerrainBehaviour instance;
	public GameObject cratePrefab;
	/// <summary>
	/// Stamps precomputed for radius 35 and 10; the two radius-10 arrays hold the same values but
	/// are separate objects.
	/// </summary>
	public float[,] bigExplosion = TerrainBehaviour.CreateTerrainModifier(35);
	public float[,] smallExplosion = TerrainBehaviour.CreateTerrainModifier(10);
	public float[,] smallExpansion = TerrainBehaviour.CreateTerrainModifier(10);
	private Terrain terrain;
	private int width;
	private int height;
	private float crateLastTimeInstantiated;
	public float[,] heights;
	// Use this for initialization
	public void Start () 
	{
		TerrainBehaviour.instance = this;
		this.terrain = GetComponent<Terrain>();
		this.width = this.terrain.terrainData.heightmapWidth;
		this.height = this.terrain.terrainData.heightmapHeight;
		this.heights = new float[this.width, this.height];
		this.Generate();
		this.InstantiateCrate();
	}

	private void InstantiateCrate()
	{
		GameObject crate = (GameObject) Instantiate(this.cratePrefab);
		crate.transform.position = this.FindPlayerPlacement();
		this.crateLastTimeInstantiated = Time.time;
	}

	public static int TranslateX(float x)
	{
		// Maps world x to a grid index, e.g. -160 gives 4 and 160 gives 516; TranslateY maps z of
		// -100 to 10 and 100 to 510.
		return (int) (x * 1.6f + 260);
	}

	public static int TranslateY(float y)
	{
		return (int) (y * 2.5f + 260);
	}

	public Vector3 FindPlayerPlacement()
	{
		float x, z;
		// Keeps drawing random playfield points until the height there is at most 0.2.
		do
		{
			x = Random.Range(-160f, 160f);
			z = Random.Range(-100f, 100f);
		}while((heights[TranslateY(z) % this.width, TranslateX(x) % this.height]) > 0.2f);
		return new Vector3(x, 2.5f, z);
	}
	 
	private void Generate()
	{
		float f = 6f;
		int seedx = UnityEngine.Random.Range(-1000, 1000);
		int seedy = UnityEngine.Random.Range(-1000, 1000);
		for(int i = 0; i < this.width; i++)
			for(int j = 0; j < this.height; j++)
			{
				// Random seeds offset the noise so each run differs; x is sampled 1.6 times
				// faster.
				heights[j,  i] = Mathf.PerlinNoise((float) i / this.width * f * 1.6f + seedx, (float) j / this.height * f + seedy);
			}
		float y1, y2, h;
		// Blends the first and last quarter toward each other; at the edge h is 0.5, so both sides
		// take their average and match, which lets the map tile.
		float distanceOffset = this.height * 0.25f;
		for(int i = 0; i < this.width; i++)
		{
			for(int j = 0; j < distanceOffset; j++)
			{
				y1 = heights[i, j];
				y2 = heights[i, this.height - 1 - j];
				h = (1 - j / distanceOffset) / 2;
				heights[i, j] = Mathf.Lerp(y1, y2, h);
				heights[i, this.height - 1 - j] = Mathf.Lerp(y2, y1, h);
			}
		}
		distanceOffset = this.width * 0.25f;
		for(int i = 0; i < distanceOffset; i++)
		{
			for(int j = 0; j < this.height; j++)
			{
				y1 = heights[i, j];
				y2 = heights[this.width - 1 - i, j];
				h = (1 - i / distanceOffset) / 2;
				heights[i, j] = Mathf.Lerp(y1, y2, h);
				heights[this.width - 1 - i, j] = Mathf.Lerp(y2, y1, h);
			}
		}
		terrain.terrainData.SetHeights(0, 0, this.heights);
	}

	/// <summary>
	/// Centres the stamp on (x, y), adds alpha*mul with indices wrapped across both edges, and
	/// returns the height removed above 0.5; e.g. height 0.7 with add -0.5 counts 0.2.
	/// </summary>
	public float ModifyTerrain(int x, int y, float[,] alpha, float mul)
	{
		int width = alpha.GetLength(0);
		int height = alpha.GetLength(1);		
		x -= width / 2;
		y -= height / 2;
		float deleted = 0;
		float add;
		for(int i = 0;i < width; i++)
		{
			for(int j = 0; j < height; j++)
			{
				int xA = (x + i) % this.width;
				// C# % keeps the sign, so negative indices are brought back into range here.
				while(xA < 0)
					xA += this.width;
				int yA = (y + j) % this.height;
				while(yA < 0)
					yA += this.height;
				add = alpha[i, j]  * mul;
				float total = this.heights[xA, yA] - 0.5f;
				this.heights[xA, yA] += add;
				if(total > 0)
					deleted += Mathf.Min(-add, total);
			}
		}
		this.terrain.terrainData.SetHeights(0, 0, this.heights);
		return deleted;
	}

	public static float[,] CreateTerrainModifier(int radius)
	{
		// The stamp is stretched 1.6 times along its first axis, is 1 at the centre and falls to 0
		// at the radius; radius 10 gives a 32 by 20 array.
		int width = radius * 2;
		int height = Mathf.FloorToInt(width * 1.6f);
		float[,] res = new float[height, width];
		float maxDistance = radius * radius;
		float cw, ch, dist;
		for(int i = 0; i < height; i++)
			for(int j = 0; j < width; j++)
			{
				cw = i / 1.6f - radius;
				ch = j - radius;
				dist = cw * cw + ch * ch;
				res[i, j] = (dist > maxDistance) ? 0 : 1 - dist / maxDistance;
			}
		return res;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Escape reloads the level; a left click digs a big crater where the mouse ray hits.
		if(Input.GetKey(KeyCode.Escape))
			Application.LoadLevel(Application.loadedLevel);
		if(Input.GetMouseButtonDown(0))
		{
			RaycastHit hit;
			if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
			{
				int x, y;
				x = TerrainBehaviour.TranslateX(hit.point.x);
				y = TerrainBehaviour.TranslateY(hit.point.z);
				this.ModifyTerrain(y, x, this.bigExplosion, -0.5f);
			}
		}
		if(Time.time > this.crateLastTimeInstantiated + CRATE_TIME_INTERVAL)
			this.InstantiateCrate();
	}
}
