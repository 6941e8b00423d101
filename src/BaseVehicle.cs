/*
 * Base for vehicles: mutes or unmutes the engine by the FX setting, zeroes motion, and after a
 * continue moves the body back to the spawn point when a subclass has set the respawn flag. The
 * stop check and the resume hook default to false and no-op.
 */
using UnityEngine;

public class BaseVehicle : MonoBehaviour
{
	public float speed;	
	
	[HideInInspector]
	public bool dead;
	
	public float minParkingSpeed = 1f;
	
	public AudioSource engineSound;
	public AudioSource crashSound;
	
	protected bool respawnAfterContinue;
	protected CollisionRespawn.RespawnTypes respawnPlace;
	
	public void SoundOff(){
		engineSound.mute = true;
	}

	public void SoundOn(){
		engineSound.mute = GameManager.instance.settings.muteFX;
		engineSound.Play();
	}
	
	/// <summary>
	/// Each flag is used once: it is cleared even when the respawn place is a checkpoint, which
	/// moves nothing here.
	/// </summary>
	public void RespawnAfterContinue(){
		if(respawnAfterContinue){
			if(respawnPlace == CollisionRespawn.RespawnTypes.spawnPoint){
				Stop();		
				this.rigidbody.MovePosition(VehicleManager.instance.spawnPoint.position);
				this.transform.position = VehicleManager.instance.spawnPoint.position;
				this.transform.rotation = VehicleManager.instance.spawnPoint.rotation;
			}
			respawnAfterContinue = false;
		}
	}
	
	public void Stop(){
		// Kinematic bodies are skipped and keep whatever motion they have.
		if(!this.rigidbody.isKinematic){
			this.rigidbody.velocity = Vector3.zero;
			this.rigidbody.angularVelocity = Vector3.zero;
		}
	}
	
	public virtual bool MostlyStopped(){
		return false;
	}
	
	public virtual void ResumeFromContinue(){
		
	}
}
