/*
 * Rotates this object about its local Y axis every frame by rotationSpeed degrees per second,
 * scaled by RealTime.deltaTime.
 */
using UnityEngine;

public class RotateBoatsMenu : MonoBehaviour {

  private Transform _transform;

  public float rotationSpeed = 90;

  void Awake() {
    _transform = transform;
  }

  void Update() {
    _transform.localRotation *= Quaternion.Euler(0f, rotationSpeed * RealTime.deltaTime, 0f);
  }

}
