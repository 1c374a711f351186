// A plain stand-in of the Unity engine's physics, terrain and camera: spheres and a heightmap.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		private static HashSet<(Collider, Collider)> touched;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Physics.CapsuleCast(ray.origin, ray.origin, 0, ray.direction, out hitInfo, 1000);
		}

		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			List<RaycastHit> hits = Physics.March(point1, point2 + direction * maxDistance, radius, -1, false);
			hitInfo = hits.FirstOrDefault();
			return hits.Count > 0;
		}

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
		{
			return Physics.March(origin, origin + direction * maxDistance, radius, layerMask, true).ToArray();
		}

		// The solid colliders on the mask that a sphere touches, moved in short steps.
		private static List<RaycastHit> March(Vector3 from, Vector3 to, float radius, int layerMask, bool all)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Collider[] colliders = Object.FindObjectsOfType<Collider>();
			int steps = (int) ((to - from).magnitude / 0.1f) + 1;
			for(int i = 0; i <= steps; i++)
			{
				Vector3 point = from + (to - from) * ((float) i / steps);
				foreach(Collider collider in colliders)
					if(!collider.isTrigger && (layerMask >> collider.gameObject.layer & 1) != 0 && collider.Depth(point, radius) > 0 && !hits.Exists(h => h.collider == collider))
					{
						hits.Add(new RaycastHit { point = point, collider = collider });
						if(!all)
							return hits;
					}
			}
			return hits;
		}

		internal static void Simulate(float deltaTime)
		{
			Physics.touched = Physics.touching;
			Physics.touching = new HashSet<(Collider, Collider)>();
			foreach(Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
				if(!body.gameObject.destroyed)
					body.Move(deltaTime);
		}

		// What a solid collider's move would sink it deeper into.
		internal static Collider Blocker(Collider own, Vector3 from, Vector3 to)
		{
			if(own == null || own.isTrigger)
				return null;
			foreach(Collider collider in Object.FindObjectsOfType<Collider>())
				if(collider != own && !collider.isTrigger && collider.Depth(to, own.radius) > Math.Max(0, collider.Depth(from, own.radius)))
					return collider;
			return null;
		}

		// Tells both when a contact begins.
		internal static void Touch(Collider own, Collider other, Vector3 point)
		{
			if(!Physics.touching.Add((own, other)) || Physics.touched.Contains((own, other)))
				return;
			Collision collision = new Collision { contacts = new ContactPoint[] { new ContactPoint { point = point } } };
			own.gameObject.Send(other.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter", other.isTrigger ? (object) other : collision);
			other.gameObject.Send(other.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter", other.isTrigger ? (object) own : collision);
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public ContactPoint[] contacts;
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask)
		{
			return mask.value;
		}
	}

	// A sphere around its object's position.
	public class Collider : Component
	{
		public float radius;
		public bool isTrigger;

		// How far a sphere reaches into this collider; above 0 where they touch.
		public virtual float Depth(Vector3 center, float radius)
		{
			return this.radius + radius - (center - this.transform.position).magnitude;
		}
	}

	// Solid below the surface of the terrain on its object.
	public class TerrainCollider : Collider
	{
		public override float Depth(Vector3 center, float radius)
		{
			return this.GetComponent<Terrain>().SampleHeight(center) + this.transform.position.y + radius - center.y;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		public float drag;
		private Vector3 force;

		public void AddForce(Vector3 force)
		{
			this.force = this.force + force;
		}

		public void AddRelativeForce(float x, float y, float z)
		{
			this.AddForce(this.transform.rotation * new Vector3(x, y, z));
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 away = this.transform.position - explosionPosition;
			this.AddForce(away.normalized * (explosionForce * Math.Max(0, 1 - away.magnitude / explosionRadius)));
		}

		// Axis by axis; a sideways move may climb a slope.
		internal void Move(float deltaTime)
		{
			this.velocity = (this.velocity + (Physics.gravity + this.force * (1 / this.mass)) * deltaTime) * (1 - this.drag * deltaTime);
			this.force = new Vector3();
			Collider own = this.GetComponent<Collider>();
			for(int axis = 0; axis < 3; axis++)
			{
				Vector3 from = this.transform.position;
				Vector3 step = new Vector3(axis == 0 ? this.velocity.x : 0, axis == 1 ? this.velocity.y : 0, axis == 2 ? this.velocity.z : 0) * deltaTime;
				Vector3 climb = from + step - Physics.gravity.normalized * step.magnitude;
				Collider blocker = Physics.Blocker(own, from, from + step);
				if(blocker == null)
					this.transform.position = from + step;
				else
					if(axis == 0 && Physics.Blocker(own, from, climb) == null)
						this.transform.position = climb;
					else
					{
						this.velocity = this.velocity - step * (1 / deltaTime);
						Physics.Touch(own, blocker, from + step.normalized * own.radius);
					}
			}
			foreach(Collider trigger in Object.FindObjectsOfType<Collider>())
				if(own != null && trigger != own && trigger.isTrigger && trigger.Depth(this.transform.position, own.radius) > 0)
					Physics.Touch(own, trigger, this.transform.position);
		}
	}

	public class Terrain : Component
	{
		public TerrainData terrainData;

		// At the nearest heightmap sample, above the terrain's position.
		public float SampleHeight(Vector3 worldPosition)
		{
			TerrainData data = this.terrainData;
			Vector3 local = worldPosition - this.transform.position;
			int column = Math.Clamp((int) Math.Round(local.x / data.size.x * (data.heightmapWidth - 1)), 0, data.heightmapWidth - 1);
			int row = Math.Clamp((int) Math.Round(local.z / data.size.z * (data.heightmapHeight - 1)), 0, data.heightmapHeight - 1);
			return data.heights[row, column] * data.size.y;
		}
	}

	public class TerrainData
	{
		public int heightmapWidth;
		public int heightmapHeight;
		public Vector3 size;
		public float[,] heights;

		public void SetHeights(int xBase, int yBase, float[,] heights)
		{
			this.heights = this.heights ?? new float[this.heightmapHeight, this.heightmapWidth];
			for(int y = 0; y < heights.GetLength(0); y++)
				for(int x = 0; x < heights.GetLength(1); x++)
					this.heights[yBase + y, xBase + x] = Math.Clamp(heights[y, x], 0, 1);
		}
	}

	public class Camera : Component
	{
		public static Camera main
		{
			get
			{
				return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");
			}
		}

		// Straight down, a pixel a world unit; screen right is world -x, screen up is world -z.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 eye = this.transform.position;
			return new Ray { origin = new Vector3(eye.x - position.x, eye.y, eye.z - position.y), direction = Vector3.up * -1 };
		}
	}
}
