// The host's part: builds the scene in code, as a Unity scene and its prefabs would hold it, and plays it from typed input.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
	public static void Build(int level)
	{
		Physics.gravity = new Vector3(0, 0, 40);
		GameObject camera = new GameObject();
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(160, 50, 100);
		camera.AddComponent<Camera>();
		GameObject crate = new GameObject(true);
		crate.tag = "Crate";
		crate.AddComponent<Collider>().radius = 3;
		crate.GetComponent<Collider>().isTrigger = true;
		crate.AddComponent<CrateBehaviour>();
		GameObject terrain = new GameObject();
		terrain.tag = "Terrain";
		terrain.transform.position = new Vector3(-162.5f, -5, -104);
		terrain.AddComponent<Terrain>().terrainData = new TerrainData { heightmapWidth = 513, heightmapHeight = 513, size = new Vector3(320, 10, 204.8f) };
		terrain.AddComponent<TerrainCollider>();
		terrain.AddComponent<TerrainBehaviour>().cratePrefab = crate;
		GameObject bullet = Scene.Body(true, 5, 0, 0);
		bullet.AddComponent<TrailRenderer>();
		bullet.AddComponent<SimpleBulletBehaviour>().smallRockPrefab = Scene.Rock(0.5f);
		GameObject rocket = Scene.Body(true, 2, 0, 1);
		RocketBehaviour rocketBehaviour = rocket.AddComponent<RocketBehaviour>();
		rocketBehaviour.rockPrefab = Scene.Rock(1);
		rocketBehaviour.playerMask = new LayerMask { value = 1 << 8 };
		for(int i = 0; i < 2; i++)
		{
			GameObject player = Scene.Body(false, 2, 2, 2);
			player.tag = "Player";
			player.layer = 8;
			player.AddComponent<ParticleSystem>();
			player.AddComponent<Light>();
			PlayerController controller = player.AddComponent<PlayerController>();
			controller.postfix = i == 0 ? "" : "2";
			controller.playerIndex = i;
			controller.hitSnd = player.AddComponent<AudioSource>();
			controller.deathSnd = player.AddComponent<AudioSource>();
			controller.reloadSnd = player.AddComponent<AudioSource>();
			controller.target = new GameObject().transform;
			controller.txtPlayer = new GameObject().AddComponent<Text>();
			controller.weapons = new PlayerController.WeaponDefinition[]
			{
				new PlayerController.WeaponDefinition { bulletPrefab = bullet, infiniteAmmo = true, continousFire = true, coolDownTime = 0.1f, initDistance = 5, fireSnd = player.AddComponent<AudioSource>() },
				new PlayerController.WeaponDefinition { bulletPrefab = rocket, coolDownTime = 0.5f, initDistance = 5, fireSnd = player.AddComponent<AudioSource>() }
			};
		}
	}

	private static GameObject Body(bool prefab, float mass, float drag, float radius)
	{
		GameObject body = new GameObject(prefab);
		body.AddComponent<Rigidbody>().mass = mass;
		body.GetComponent<Rigidbody>().drag = drag;
		if(radius > 0)
			body.AddComponent<Collider>().radius = radius;
		return body;
	}

	private static GameObject Rock(float radius)
	{
		GameObject rock = Scene.Body(true, 1, 0, radius);
		rock.AddComponent<RockBehaviour>();
		return rock;
	}

	// The screen as the camera sees it, a character for 4 x 8 pixels: # terrain, players by index, x their aim, C crates, o rocks, * bullets.
	public static string Map()
	{
		Terrain terrain = UnityEngine.Object.FindObjectsOfType<Terrain>()[0];
		char[] screen = Enumerable.Range(0, 25 * 81).Select(i => i % 81 == 80 ? '\n' : terrain.SampleHeight(new Vector3(158 - i % 81 * 4, 0, i / 81 * 8 - 96)) > 5.5f ? '#' : ' ').ToArray();
		foreach(GameObject g in GameObject.live)
		{
			PlayerController player = g.GetComponent<PlayerController>();
			if(player != null)
				Scene.Put(screen, player.target.position, 'x');
			char mark = player != null ? (char) ('0' + player.playerIndex) : g.tag == "Crate" ? 'C' : g.GetComponent<RockBehaviour>() != null ? 'o' : g.GetComponent<BaseBulletBehaviour>() != null ? '*' : ' ';
			if(mark != ' ')
				Scene.Put(screen, g.transform.position, mark);
		}
		return new string(screen);
	}

	private static void Put(char[] screen, Vector3 position, char mark)
	{
		int row = (int) Math.Floor((position.z + 100) / 8);
		int column = (int) Math.Floor((160 - position.x) / 4);
		if(row >= 0 && row < 25 && column >= 0 && column < 80)
			screen[row * 81 + column] = mark;
	}
}

public static class Program
{
	// Each input line is a frame of 0.02 s (or as many as a leading number says) with what is held in it:
	// Axis=value, a button or key name, Click=x,y; the line "map" prints the screen.
	public static void Main(string[] args)
	{
		if(args.Length > 0)
			UnityEngine.Random.seed = int.Parse(args[0]);
		Application.levelLoader = Scene.Build;
		Scene.Build(0);
		Dictionary<Text, string> shown = new Dictionary<Text, string>();
		string line;
		while((line = Console.ReadLine()) != null)
		{
			if(line.Trim() == "map")
			{
				Console.Write(Scene.Map());
				continue;
			}
			List<string> words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
			int frames;
			if(words.Count > 0 && int.TryParse(words[0], out frames))
				words.RemoveAt(0);
			else
				frames = 1;
			Input.held = new HashSet<string>();
			Input.axes.Clear();
			foreach(string[] word in words.Select(w => w.Split('=')))
				if(word[0] == "Click")
				{
					float[] point = word[1].Split(',').Select(float.Parse).ToArray();
					Input.mousePosition = new Vector3(point[0], point[1], 0);
					Input.held.Add("Mouse0");
				}
				else
					if(word.Length == 2)
						Input.axes[word[0]] = float.Parse(word[1]);
					else
						Input.held.Add(word[0]);
			for(int i = 0; i < frames; i++)
			{
				Application.Frame(0.02f);
				foreach(Text text in UnityEngine.Object.FindObjectsOfType<PlayerController>().Select(p => p.txtPlayer))
					if(shown.GetValueOrDefault(text) != text.text)
					{
						shown[text] = text.text;
						Console.WriteLine(Time.time.ToString("0.00") + "s " + text.text.Replace("\n", ", "));
					}
			}
		}
	}
}
