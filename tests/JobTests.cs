using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
	private PlayerController a;
	private PlayerController b;

	public JobTests()
	{
		GameObject.live.Clear();
		UnityEngine.Random.seed = 3;
		Time.time = 100;
		Application.levelLoader = Scene.Build;
		Scene.Build(0);
		JobTests.Play(1);
		this.a = Object.FindObjectsOfType<PlayerController>()[0];
		this.b = Object.FindObjectsOfType<PlayerController>()[1];
	}

	private static void Play(int frames, params string[] held)
	{
		Input.axes.Clear();
		foreach(string[] axis in held.Select(h => h.Split('=')).Where(h => h.Length == 2))
			Input.axes[axis[0]] = float.Parse(axis[1]);
		Input.held = new HashSet<string>(held);
		for(int i = 0; i < frames; i++)
			Application.Frame(0.02f);
	}

	private static float Height(Vector3 p)
	{
		return TerrainBehaviour.instance.heights[TerrainBehaviour.TranslateY(p.z) % 513, TerrainBehaviour.TranslateX(p.x) % 513];
	}

	[Fact]
	public void NewRoundIsSeamlessWithACrateAtAFreeSpot()
	{
		float[,] heights = TerrainBehaviour.instance.heights;
		for(int i = 0; i < 513; i++)
			Assert.Equal(heights[i, 0] + heights[0, i], heights[i, 512] + heights[512, i], 4);
		Assert.True(JobTests.Height(Object.FindObjectsOfType<CrateBehaviour>()[0].transform.position) <= 0.2f);
	}

	[Fact]
	public void CratesDropEvery15SecondsAndSpin()
	{
		this.a.transform.position = this.b.transform.position = new Vector3(0, 50, 0);
		JobTests.Play(751);
		CrateBehaviour first = Object.FindObjectsOfType<CrateBehaviour>()[0];
		Assert.Equal(2, Object.FindObjectsOfType<CrateBehaviour>().Length);
		Assert.NotEqual(0, (first.transform.rotation * Vector3.left).y, 3);
		Assert.Equal(new[] { 1, 5 }, new[] { first.weaponIndex, first.ammoCount });
	}

	[Fact]
	public void PlayersSpawnAtFreeSpotsAndTheHudFollows()
	{
		Assert.True(JobTests.Height(this.a.transform.position) <= 0.2f);
		this.b.killsCount = 2;
		Assert.Equal("Player 1\nEnergy: 100\nKills: 2\nAmmo: 0", this.b.txtPlayer.text);
	}

	[Fact]
	public void WalkTurnsThePlayerAndAimStopsAt80Degrees()
	{
		float x = this.a.transform.position.x;
		JobTests.Play(50, "Horizontal=1", "Vertical=1");
		Vector3 aim = this.a.target.position - this.a.transform.position;
		Assert.True(this.a.transform.position.x < x);
		Assert.Equal(-4.34, aim.x, 0.1);
		Assert.Equal(-24.62, aim.z, 0.1);
	}

	[Fact]
	public void JetpackLiftsWhileFuelLasts()
	{
		JobTests.Play(100);
		float z = this.a.transform.position.z;
		JobTests.Play(50, "Fire1");
		Assert.True(this.a.transform.position.z < z - 1 && this.a.GetComponent<ParticleSystem>().enableEmission);
		JobTests.Play(52, "Fire1");
		Assert.False(this.a.GetComponent<ParticleSystem>().enableEmission);
	}

	[Fact]
	public void FireSpawnsABulletAlongTheAimAndFlashes()
	{
		JobTests.Play(1, "Fire2");
		Assert.Equal(this.a.transform.position.x + 5, Object.FindObjectsOfType<SimpleBulletBehaviour>()[0].transform.position.x, 1);
		Assert.Equal(19.2f, this.a.GetComponent<Light>().range, 2);
	}

	[Fact]
	public void CratePickupGivesRocketsThatCountDownToWeaponZero()
	{
		this.a.transform.position = Object.FindObjectsOfType<CrateBehaviour>()[0].transform.position;
		JobTests.Play(1);
		Assert.Equal(new[] { 1, 5 }, new[] { this.a.weaponIndex, this.a.ammoCount });
		Assert.True(this.a.reloadSnd.isPlaying && Object.FindObjectsOfType<CrateBehaviour>().Length == 0);
		this.a.transform.position = new Vector3(0, 50, 0);
		for(int i = 0; i < 5; i++)
		{
			JobTests.Play(1, "Fire2");
			JobTests.Play(25);
		}
		Assert.Equal(new[] { 0, 0 }, new[] { this.a.weaponIndex, this.a.ammoCount });
	}

	[Fact]
	public void BulletHitsTakeFiveEnergyAndTheKillCounts()
	{
		this.b.transform.position = this.a.transform.position + new Vector3(8, 0, 0);
		JobTests.Play(2, "Fire2");
		Assert.Equal(95, this.b.playerEnergy);
		this.b.playerEnergy = 5;
		JobTests.Play(8, "Fire2");
		Assert.Equal(new[] { 1, 100 }, new[] { this.a.killsCount, this.b.playerEnergy });
	}

	[Fact]
	public void RocketThrowsSixRocksAndHitsEveryPlayerInTheBlast()
	{
		this.a.transform.position = Object.FindObjectsOfType<CrateBehaviour>()[0].transform.position;
		JobTests.Play(1);
		this.b.transform.position = this.a.transform.position + new Vector3(9, 0, 0);
		this.a.playerEnergy = 20;
		JobTests.Play(5, "Fire2");
		Assert.Equal(6, Object.FindObjectsOfType<RockBehaviour>().Length);
		Assert.Equal(new[] { -1, 100, 75 }, new[] { this.a.killsCount, this.a.playerEnergy, this.b.playerEnergy });
	}

	[Fact]
	public void RocketBlastIsCentredWhereItHitsTheGround()
	{
		this.a.transform.position = Object.FindObjectsOfType<CrateBehaviour>()[0].transform.position;
		JobTests.Play(2, "Vertical=-1");
		JobTests.Play(1, "Fire2");
		JobTests.Play(37);
		this.b.transform.position = new Vector3(120, 2.5f, 78);
		JobTests.Play(5);
		Assert.Equal(75, this.b.playerEnergy);
	}

	[Fact]
	public void BulletInTheGroundLeavesARockThatPutsTheEarthBack()
	{
		JobTests.Play(100);
		JobTests.Play(30, "Vertical=-1", "Fire2");
		RockBehaviour rock = Object.FindObjectsOfType<RockBehaviour>()[0];
		float crater = JobTests.Height(rock.transform.position);
		Assert.True(rock.amount > 0);
		JobTests.Play(250);
		Assert.True(rock.gameObject.destroyed && JobTests.Height(rock.transform.position) > crater);
	}

	[Fact]
	public void DeathRespawnsWithFullEnergyAndNoWeapon()
	{
		this.a.weaponIndex = 1;
		this.a.playerEnergy = 0;
		Assert.True(this.a.deathSnd.isPlaying);
		Assert.Equal(new[] { 100, 0 }, new[] { this.a.playerEnergy, this.a.weaponIndex });
	}

	[Fact]
	public void PlayersAndBulletsWrapAcrossTheEdges()
	{
		JobTests.Play(1, "Fire2");
		Transform bullet = Object.FindObjectsOfType<SimpleBulletBehaviour>()[0].transform;
		bullet.position = new Vector3(161, 2.5f, 0);
		this.a.transform.position = new Vector3(0, 2.5f, 101);
		JobTests.Play(1);
		Assert.True(bullet.position.x < -150 && this.a.transform.position.z < -98);
	}

	[Fact]
	public void ClickBlowsACraterAndEscapeRestarts()
	{
		float before = TerrainBehaviour.instance.heights[260, 260];
		Input.mousePosition = new Vector3(160, 100, 0);
		JobTests.Play(1, "Mouse0");
		Assert.Equal(before - 0.5f, TerrainBehaviour.instance.heights[260, 260], 1);
		JobTests.Play(1, "Escape");
		Assert.True(TerrainBehaviour.instance.gameObject.destroyed && Object.FindObjectsOfType<PlayerController>()[0] != this.a);
	}

	[Fact]
	public void BigExplosionAtTheBottomEdgeWrapsItsRows()
	{
		float[,] heights = TerrainBehaviour.instance.heights;
		float near = heights[497, 260];
		float wrapped = heights[20, 260];
		TerrainBehaviour.instance.ModifyTerrain(TerrainBehaviour.TranslateY(95), 260, TerrainBehaviour.instance.bigExplosion, -0.5f);
		Assert.True(heights[497, 260] < near - 0.4f && heights[20, 260] < wrapped - 0.2f);
	}
}
