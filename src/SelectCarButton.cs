/*
 * Runs one car-selection button: it shows the car's star total, hides its lock once the car is
 * unlocked, and on press either selects the car or opens the video reward panel.
 */
using UnityEngine;
using System.Linq;

public class SelectCarButton : MonoBehaviour {
	public int carIndex;
	public UILabel stars;

	void OnEnable(){
		if(Application.isPlaying){
			if (GameManager.instance.everythingSet) {

				// Sums every star value stored for this car and shows it against a fixed 30.
				stars.text = GameManager.instance.levelStars [carIndex].Sum() + "/" + 30;
			}
		}
	}
	
	void Update () {
		// Checked every frame; the lock is hidden but never shown again.
		if(GameManager.instance.unlockedCars[carIndex] == 1){
			gameObject.transform.FindChild("Lock").gameObject.SetActive(false);
		}
	}

	void OnPress(bool pressed){
		if(pressed){
			if(!GameManager.instance.settings.muteFX){
				GetComponent<UIPlaySound>().Play();
			}

			if(GameManager.instance.unlockedCars[carIndex] == 1){
				GameManager.instance.selectedCar = carIndex;
				GUIController.instance.EnterChooseMode();
			}else{
				GUIController.instance.ShowVideoPanel(GUIController.RewardType.CAR);
				GUIController.instance.rewardValue = carIndex;
			}
		}
	}
}
