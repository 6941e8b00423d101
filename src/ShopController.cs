/*
 * Handles in-app purchases. Awake initialises the IAP plugin with the Google key, and Start asks
 * for product data for both the iOS and Android product lists. The completion callback stores the
 * products and passes every Android purchase still marked Purchased to ConsumeProduct. Restored
 * transactions also go through ConsumeProduct, which maps an Android product id back to its
 * ShopItems key. It then grants that item by changing GameManager state, saving some of it to
 * PlayerPrefs and updating GUIController panels.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShopController : SingletonBehaviour<ShopController> {

  public int levelToUnlock = -1;

  private List<IAPProduct> shopProducts;

  /// <summary>
  /// Awake runs before Start, so the plugin is initialised before product data is requested.
  /// </summary>
  void Awake() {
    IAP.init(PluginsConfiguration.googleIAPKey);
  }

  private void Start() {
    IAP.requestProductData(
      PluginsConfiguration.shopProductsIOS.Values.ToArray(),
      PluginsConfiguration.shopProductsAndroid.Values.ToArray(),
      RequestProductDataCompleted
    );
  }

  /// <summary>
  /// The returned list replaces any earlier one in shopProducts.
  /// </summary>
  private void RequestProductDataCompleted(List<IAPProduct> products) {
    shopProducts = products;

    // Remove not consumed purchases
    if (IAP.androidPurchasedItems.Count > 0) {
      foreach (var product in IAP.androidPurchasedItems) {
        // Only purchases in the Purchased state are granted; other states are skipped.
        if (product.purchaseState == GooglePurchase.GooglePurchaseState.Purchased) {
          // Already purchased had not consumed, consume!
          ConsumeProduct(product.productId);
        }
      }
    }
  }

  public void RestorePurchases() {
    IAP.restoreCompletedTransactions(RestorePurchasesCompleted);
  }

  private void RestorePurchasesCompleted(string productId) {
    ConsumeProduct(productId);
  }

  public void ConsumeProduct(string productId) {
    // Reverse lookup that finds the dictionary key whose Android id equals productId; if nothing
    // matches, FirstOrDefault yields default(ShopItems), which is still passed to the switch
    // below.
    var shopItem = (from item in PluginsConfiguration.shopProductsAndroid where item.Value == productId select item).Select(a => a.Key)
                                                                                                                   .FirstOrDefault();
    ConsumeProduct(shopItem);
  }

  public void ConsumeProduct(PluginsConfiguration.ShopItems shopItem) {
    // A ShopItems value with no case here changes nothing.
    switch (shopItem) {
      case PluginsConfiguration.ShopItems.modeBaby:
        GameManager.instance.removeAds = true;
        GameManager.instance.UnlockMode(GameManager.GameModes.baby);
        break;
      case PluginsConfiguration.ShopItems.modeFun:
        GameManager.instance.removeAds = true;
        GameManager.instance.UnlockMode(GameManager.GameModes.fun);
        break;
      case PluginsConfiguration.ShopItems.modeKids:
        GameManager.instance.removeAds = true;
        GameManager.instance.UnlockMode(GameManager.GameModes.kids);
        break;
      // modeAll grants what each single-mode item grants, plus all levels and cars 1 and 2, and
      // stores the car array under UnlockedCars.
      case PluginsConfiguration.ShopItems.modeAll:
        GameManager.instance.removeAds = true;
        GameManager.instance.UnlockMode(GameManager.GameModes.baby);
        GameManager.instance.UnlockMode(GameManager.GameModes.kids);
        GameManager.instance.UnlockMode(GameManager.GameModes.fun);
        GameManager.instance.UnlockAllLevels();
        GameManager.instance.unlockedCars[1] = 1;
        GameManager.instance.unlockedCars[2] = 1;
        PlayerPrefsX.SetIntArray("UnlockedCars", GameManager.instance.unlockedCars);
        break;
      case PluginsConfiguration.ShopItems.removeAds:
        GameManager.instance.removeAds = true;
        break;
      case PluginsConfiguration.ShopItems.protection:
        // Each purchase adds 3 protections, so a count of 2 becomes 5, saved under
        // ProtectionFromMode followed by selectedMode.
        GameManager.instance.crashProtectionsFromMode += 3;
        PlayerPrefs.SetInt("ProtectionFromMode" + GameManager.instance.selectedMode, GameManager.instance.crashProtectionsFromMode);
        GUIController.instance.CloseVideoPanels();
        // During a game the buy-protections panel closes and the continue option is shown.
        if (GameManager.instance.inGame) {
          GUIController.instance.CloseBuyProtections();
          GUIController.instance.ShowContinue();
        }
        break;
      case PluginsConfiguration.ShopItems.unlockLevel:
        UnlockLevel();
        break;
      case PluginsConfiguration.ShopItems.unlockCar:
        GameManager.instance.unlockedCars[1] = 1;
        GameManager.instance.unlockedCars[2] = 1;
        PlayerPrefsX.SetIntArray("UnlockedCars", GameManager.instance.unlockedCars);
        GUIController.instance.CloseVideoPanels();
        break;
      case PluginsConfiguration.ShopItems.unlimitedProtection:
        GameManager.instance.crashProtectionBought = true;
        GameManager.instance.removeAds              = true;
        GUIController.instance.UseContinue();
        GUIController.instance.CloseVideoPanels();
        break;
    }
  }

  private void UnlockLevel() {
    GameManager.instance.UnlockAllLevels();
    GUIController.instance.CloseVideoPanels();
    // With neither the level list nor the shop panel open, play moves on to the next level;
    // otherwise the level selection is rebuilt.
    if (!GUIController.instance.panelLevels.activeSelf && !GUIController.instance.panelShop.activeSelf) {
      GUIController.instance.NextLevel();
    } else {
      GUIController.instance.PrepareLevelSelection();
    }
  }

}
