/*
 * Runs a tutorial made of six GameObject panels. When a game starts on level 0, every step is
 * hidden except the welcome panel. Each public method hides the previous panel and shows the next,
 * and EndTutorial loads the main menu.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour {

  public GameObject tutorialWelcome;
  public GameObject tutorialCheckpoint;
  public GameObject tutorialParking;
  public GameObject tutorialStart;
  public GameObject tutorialParkingStart;
  public GameObject tutorialEnd;

  void Awake() {
    // Subscribing in Awake and unsubscribing in OnDestroy keeps the static event from calling this
    // component after it is destroyed.
    GameManager.OnGameStart += StartTutorial;
  }

  void OnDestroy() {
    GameManager.OnGameStart -= StartTutorial;
  }

  void StartTutorial() {
    // Only level 0 shows the tutorial; other levels leave the panels untouched.
    if (GameManager.instance.currentLevel != 0) {
      return;
    }

    tutorialCheckpoint.SetActive(false);
    tutorialStart.SetActive(false);
    tutorialParking.SetActive(false);
    tutorialParkingStart.SetActive(false);
    tutorialEnd.SetActive(false);

    tutorialWelcome.SetActive(true);
  }

  public void ShowCheckpoint() {
    tutorialWelcome.SetActive(false);
    tutorialCheckpoint.SetActive(true);
  }

  public void ShowParking() {
    tutorialCheckpoint.SetActive(false);
    tutorialParking.SetActive(true);
  }

  public void ShowStart() {
    tutorialParking.SetActive(false);
    tutorialStart.SetActive(true);
  }

  public void CloseStart() {
    tutorialStart.SetActive(false);
  }

  public void ShowParkingStart() {
    // The current vehicle is stopped while the parking-start step is shown.
    VehicleManager.instance.currentVehicle.Stop();
    tutorialParkingStart.SetActive(true);
  }

  public void CloseParkingStart() {
    tutorialParkingStart.SetActive(false);
  }

  public void ShowTutorialEnd() {
    tutorialEnd.SetActive(true);
  }

  public void EndTutorial() {
    tutorialEnd.SetActive(false);
    GUIController.instance.LoadMainMenu();
  }

}
