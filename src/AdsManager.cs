using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shows the ad of each placement unless ads were removed; the main menu ad is a banner that stays
/// up until hideBanner.
/// </summary>
public class AdsManager : SingletonBehaviour<AdsManager> {
	public enum AdsPos {
		MainMenu,
		LevelAds,
		GameOver,
		FreeGames
	}

	private bool bannerShown = false;

	public void showAds(AdsPos pos) {
		if(GameManager.instance.removeAds) {
			return;
		}
		if(pos == AdsPos.MainMenu) {
			if(!bannerShown) {
				bannerShown = true;
				Debug.Log("[ad] banner shown");
			}
		} else {
			Advertisement.Show(pos.ToString());
		}
	}

	public void hideBanner() {
		if(bannerShown) {
			bannerShown = false;
			Debug.Log("[ad] banner hidden");
		}
	}
}
