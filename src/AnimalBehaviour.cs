using UnityEngine;

/// <summary>
/// An animal on the road that can be sent out of the current vehicle's way.
/// </summary>
public class AnimalBehaviour : MonoBehaviour {
	public float warpDistance = 20;

	/// <summary>
	/// Moves the animal warpDistance away from the vehicle, on the side where it already stands.
	/// </summary>
	public void WarpAwayFromPlayer() {
		Transform player = SingletonBehaviour<VehicleManager>.instance.currentVehicle.transform;
		Vector3 away = transform.position - player.position;
		away.y = 0;
		Vector3 position = player.position + away.normalized * warpDistance;
		position.y = transform.position.y;
		transform.position = position;
	}
}
