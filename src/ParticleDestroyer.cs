/*
 * Removes its own GameObject ten seconds after Start, by calling Invoke with the method name.
 */
using UnityEngine;

public class ParticleDestroyer : MonoBehaviour {

	void Start () {
		Invoke("DestroyMe", 10);
	}
	
	void DestroyMe()
	{
		Destroy(gameObject);
	}
}
