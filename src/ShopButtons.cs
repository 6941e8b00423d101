/*
 * Shop button that stops the count clock and sells product. removeAds is bought at once, and other
 * items only after a native YES/NO dialog. unlockLevel is bought as consumable and everything else
 * as non-consumable, and a successful purchase goes to ShopController.
 */
using UnityEngine;

public class ShopButtons : MonoBehaviour {
	public PluginsConfiguration.ShopItems product;

	public void PromtProduct(){
		if(product != PluginsConfiguration.ShopItems.removeAds){
			MobileNativeDialog dialog = new MobileNativeDialog(PluginsConfiguration.shopProductsTitle[product], PluginsConfiguration.shopProductsDescription[product]);
			dialog.addEventListener("complete", OnDialogClose);
		}else{
			BuyProduct();
		}
	}
	
	void OnPress(bool pressed){
		if(pressed){
			GUIController.instance.StopCountClock();
			PromtProduct();
		}
	}
	
	void OnDialogClose(CEvent e) {
		
		e.dispatcher.removeEventListener("complete", OnDialogClose);
		
		// The dialog result arrives as a boxed int in e.data.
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
		if(product == PluginsConfiguration.ShopItems.unlockLevel){
			IAP.purchaseConsumableProduct(PluginsConfiguration.shopProductsAndroid[product],OnPurchaseCompleted);
		}else{
			IAP.purchaseNonconsumableProduct(PluginsConfiguration.shopProductsAndroid[product],OnPurchaseCompleted);
		}
	}
	/// <summary>
	/// The string parameter hides the product field, so ConsumeProduct gets the id IAP reports, not
	/// the enum.
	/// </summary>
	private void OnPurchaseCompleted(bool succeded, string product){
		if(succeded)
			ShopController.instance.ConsumeProduct(product);
	}
}
