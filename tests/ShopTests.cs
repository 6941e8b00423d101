/*
 * Checks the shop against a store that answers each purchase tried here as not paid: dialogs come
 * first where shown, and nothing unlocks. A purchase added to IAP.androidPurchasedItems is
 * replayed by rerunning ShopController's Start, and ConsumeProduct writes the protection prefs. A
 * rewarded video unlocks the offered level or car, and once ads are removed no banner or video
 * appears.
 */
using UnityEngine;
using Xunit;

public class ShopTests
{
	[Fact]
	public void ProductsAskFirstAndTheStoreAnswersUnpaid() {
		using (var player = new Player()) {
			player.Do("tap Shop");
			Assert.Contains("[dialog] Do you want to unlock Fun Mode?", player.Do("tap BuyFun"));
			Assert.Contains("[store] mode_fun: not paid", player.Do("yes"));
			Assert.False(Player.Game.IsModeUnlocked(GameManager.GameModes.fun));
			string removeAds = player.Do("tap RemoveAds");
			// Remove Ads goes to the store without asking first.
			Assert.DoesNotContain("[dialog]", removeAds);
			Assert.Contains("[store] removeAds: not paid", removeAds);
			Assert.Contains("[store] unlock_car: not paid", player.Do("tap UnlockVehicles", "yes"));
			string unlimited = player.Do("tap UnlimitedProtection", "yes");
			Assert.Contains("[store] unlimited_protection: not paid", unlimited);
			Assert.DoesNotContain("error", unlimited);
			Assert.False(Player.Game.crashProtectionBought || Player.Game.removeAds);
			// Answering no to a dialog prints Nobuttonpressed and reaches no store.
			Assert.Contains("Nobuttonpressed", player.Do("tap BuyKids", "no"));
			Assert.Contains("[store] nothing to restore", player.Do("tap Restore"));
			Assert.Contains("panels: ChooseRide", player.Do("tap ShopBack", "look"));
			Assert.Contains("[store] mode_kids: not paid", player.Do("tap Car0", "tap Next", "tap ModeKids", "yes"));
			Assert.False(Player.Game.IsModeUnlocked(GameManager.GameModes.kids));
		}
	}

	[Fact]
	public void AReportedPurchaseIsConsumedAsTheShopSays() {
		using (var player = new Player()) {
			// The store stand-in never pays; this test puts a purchase into it, as a store would.
			IAP.androidPurchasedItems.Add(new GooglePurchase { productId = "mode_all", purchaseState = GooglePurchase.GooglePurchaseState.Purchased });
			// Rerunning Start makes the shop read the added purchase.
			ShopController.instance.SendMessage("Start");
			Assert.True(Player.Game.removeAds);
			Assert.True(Player.Game.IsModeUnlocked(GameManager.GameModes.baby) && Player.Game.IsModeUnlocked(GameManager.GameModes.kids));
			// mode_all also sets levelsUnlocked[2][10] to 1.
			Assert.Equal(1, Player.Game.levelsUnlocked[2][10]);
			Assert.Contains("sprite Ultimate/Lock: Lock-OPEN", player.Do("tap Car0", "tap Next", "look"));
			player.Do("tap Level03");
			ShopController.instance.ConsumeProduct("protection");
			// The key ends with the mode's name, here normal.
			Assert.Equal(3, PlayerPrefs.GetInt("ProtectionFromModenormal"));
			ShopController.instance.ConsumeProduct("unlimited_protection");
			Assert.True(PlayerPrefsX.GetBool("CrashProtectionBought"));
		}
	}

	[Fact]
	public void AVideoUnlocksTheOfferedLevelOrCarAndAdsShowUntilRemoved() {
		using (var player = new Player()) {
			Assert.Contains("[ad] banner shown", player.Do("tap Car0", "tap Next"));
			player.Do("tap Level04");
			string screen = player.Do("tap WatchVideo", "look");
			Assert.Contains("[ad] rewardedVideoZone plays", screen);
			// The video unlocks level 4 of car 0 and returns to Levels.
			Assert.Equal(1, Player.Game.levelsUnlocked[0][4]);
			Assert.Contains("panels: Levels\n", screen);
			Assert.DoesNotContain("Grid/Level04/Info/Lock", screen);
			Player.Game.unlockedCars[2] = 0;
			Player.Gui.ShowVideoPanel(GUIController.RewardType.CAR);
			Player.Gui.rewardValue = 2;
			Player.Gui.PlayVideo();
			// Car 2 is cleared first, so the reward visibly unlocks it; the saved string has one
			// entry per car.
			Assert.Equal("1|1|1", PlayerPrefs.GetString("UnlockedCars"));
			Player.Game.removeAds = false;
			// Once ads are removed, setting removeAds false leaves it true.
			Assert.True(Player.Game.removeAds);
			screen = player.Do("tap Back", "tap MoreGames");
			Assert.DoesNotContain("shown", screen);
			Assert.DoesNotContain("plays", screen);
		}
	}
}
