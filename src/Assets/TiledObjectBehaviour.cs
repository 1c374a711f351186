/*
 * Keeps an object inside x -160..160 and z -100..100 by shifting it one map width or depth per
 * frame; e.g. x of -170 becomes 150.
 */
using UnityEngine;

public class TiledObjectBehaviour : MonoBehaviour 
{
	// Use this for initialization
	void Start()
	{
	}
	/// <summary>
	/// Virtual, so subclasses can extend it and call base.Update.
	/// </summary>
	public virtual void Update()
	{
		if(this.transform.position.x < -160)
			this.transform.position = new Vector3(320 + this.transform.position.x, this.transform.position.y, this.transform.position.z);
		else
			if(this.transform.position.x > 160)
				this.transform.position = new Vector3(-320 + this.transform.position.x, this.transform.position.y, this.transform.position.z);
		if(this.transform.position.z < -100)
			this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, 200 + this.transform.position.z);
		else
			if(this.transform.position.z > 100)
				this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, -200 + this.transform.position.z);
	}
}
