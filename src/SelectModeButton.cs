/*
 * Handles a game-mode button. An unlocked mode is selected and the level list opens. A locked fun,
 * kids or baby mode shows a native confirm dialog, and on YES buys that mode as a non-consumable
 * product, unlocking it when the purchase reports success.
 */
using UnityEngine;

public class SelectModeButton : MonoBehaviour {
	public GameManager.GameModes mode;
	
	void OnPress(bool pressed){
		if(pressed){
			if(!GameManager.instance.settings.muteFX){
				GetComponent<UIPlaySound>().Play();
			}
			if(GameManager.instance.IsModeUnlocked(mode)){
				GameManager.instance.selectedMode = mode;
				GUIController.instance.EnterLevels();
			}else{
				// Modes without a case leave this null, so no dialog appears and the press only
				// plays the sound.
				PluginsConfiguration.ShopItems? modeShopItem = null;
				switch(mode){
					case GameManager.GameModes.fun:
						modeShopItem = PluginsConfiguration.ShopItems.modeFun;
						break;
					case GameManager.GameModes.kids:
						modeShopItem = PluginsConfiguration.ShopItems.modeKids;
						break;
					case GameManager.GameModes.baby:
						modeShopItem = PluginsConfiguration.ShopItems.modeBaby;
						break;
				}
				if(modeShopItem != null){
					MobileNativeDialog dialog = new MobileNativeDialog(PluginsConfiguration.shopProductsTitle[(PluginsConfiguration.ShopItems)modeShopItem], PluginsConfiguration.shopProductsDescription[(PluginsConfiguration.ShopItems)modeShopItem]);
					dialog.addEventListener("complete", OnDialogClose);
				}
			}
		}
	}
	void OnDialogClose(CEvent e) {
		
		// Unsubscribes from the dialog that raised the event before acting on its result.
		e.dispatcher.removeEventListener("complete", OnDialogClose);
		
		// Expects e.data to hold a boxed int, which is unboxed to int before the enum cast.
		MNDialogResult result = (MNDialogResult)(int)e.data;
		switch(result) {
		case MNDialogResult.YES:
			BuyProduct();
			break;
		case MNDialogResult.NO:
			Debug.Log("Nobuttonpressed");
			break;
		}
	}
	private void BuyProduct(){
		// Repeats the mode-to-product mapping from OnPress, so both must change together.
		PluginsConfiguration.ShopItems? modeShopItem = null;
		switch(mode){
			case GameManager.GameModes.fun:
				modeShopItem = PluginsConfiguration.ShopItems.modeFun;
				break;
			case GameManager.GameModes.kids:
				modeShopItem = PluginsConfiguration.ShopItems.modeKids;
				break;
			case GameManager.GameModes.baby:
				modeShopItem = PluginsConfiguration.ShopItems.modeBaby;
				break;
		}
		if(modeShopItem != null){
			IAP.purchaseNonconsumableProduct(PluginsConfiguration.shopProductsAndroid[(PluginsConfiguration.ShopItems)modeShopItem],OnModePurchaseSucceded);
		}
	}
	/// <summary>
	/// A failed purchase leaves the mode locked.
	/// </summary>
	private void OnModePurchaseSucceded(bool succeded, string product){
		if(succeded)
			GameManager.instance.UnlockMode(mode);
	}
}
