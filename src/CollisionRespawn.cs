/*
 * Tags an object with where a vehicle respawns: spawn point or checkpoint.
 */
using UnityEngine;

public class CollisionRespawn : MonoBehaviour {
	
	public enum RespawnTypes{
		spawnPoint, checkpoint
	};
	
	public RespawnTypes respawnType;
}
