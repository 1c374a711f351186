/*
 * Base for projectiles; it records the player who fired, so hits can credit that player's kills.
 */
using UnityEngine;

public class BaseBulletBehaviour : TiledObjectBehaviour 
{
	public PlayerController bulletOrigin;
}
