/*
 * Starts the Unity Analytics SDK once in Start with a project id; Update does nothing.
 */
using UnityEngine.Cloud.Analytics;

public class UnityTracking : SingletonBehaviour<UnityTracking> {

  void Start() {
    UnityAnalytics.StartSDK("YOUR_UNITY_ANALYTICS_PROJECT_ID");
  }

  void Update() {
  }

}
