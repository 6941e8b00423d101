/*
 * Holds static store and service settings: an enum of purchasable items, and four tables that map
 * each item to its store description, iOS product id, confirmation title and Android product id.
 * It also holds per-platform account values for the ad, analytics and sharing plugins, plus
 * leaderboard ids per game mode. None of it has behaviour; other code reads these fields, so an
 * item key must be present in a table before that table is indexed with it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PluginsConfiguration 
{
	/// <summary>
	/// Each of the nine items has an entry in all four product tables. A new item needs an entry in
	/// each table, or reading it with the indexer throws KeyNotFoundException.
	/// </summary>
	public enum ShopItems
	{
		modeBaby,
		modeFun,
		modeKids,
		removeAds,
        protection,
        unlockLevel,
        modeAll,
        unlockCar,
        unlimitedProtection
    }

	public static readonly string googleIAPKey = "";
    /// <summary>
    /// Appended to every iOS product id when the static fields are initialized. Initializers run in
    /// textual order, so this field must stay above shopProductsIOS. Because the ids are built
    /// once, changing it at runtime leaves them unchanged; for example, removeAds becomes
    /// remove_ads_sp.
    /// </summary>
    public static string prefixIAP = "_sp";
	/// <summary>
	/// readonly fixes only the reference: entries can still be added, replaced or removed at
	/// runtime.
	/// </summary>
	public static readonly Dictionary<ShopItems, string> shopProductsDescription = new Dictionary<ShopItems, string>()
	{
		{ShopItems.modeBaby, "Crash all you want! In this game mode, you are invincible! Plus, you get all ADS removed!"},
		{ShopItems.modeFun, "Get more time, plus 15 crash and game over protections! Plus, you get all ADS removed."},
		{ShopItems.modeKids, "Get 20 Crash Protections and more time! Plus, you get all ADS removed!"},
        {ShopItems.modeAll, "Unlock all cars & INVINCIBLE, KIDS, and FUN game modes. Plus, you get all ADS removed!"},
        {ShopItems.removeAds, "Remove ADS"},
		{ShopItems.protection, "Get a pack of 3 Crash Protections so you can crash up to three times and not have to worry about anything! Have fun!"},
		{ShopItems.unlockLevel, "STOP! You have not completed this level! Would you like to buy one Unlock All Levels in-app purchase? This will immediately unlock all levels for you!"},
	    {ShopItems.unlockCar, "Unlock all vehicles and choose the ride you like!"},
		{ShopItems.unlimitedProtection, "Drive as crazy as you want! Now you NEVER have to worry about crashing ever again! You get UNLIMITED crash protections PLUS you get ALL ADS REMOVED!"}
	};
	public static readonly Dictionary<ShopItems, string> shopProductsIOS = new Dictionary<ShopItems, string>()
	{
		{ShopItems.modeBaby, "invincible_mode" + prefixIAP},
		{ShopItems.modeFun, "mode_fun" + prefixIAP},
		{ShopItems.modeKids, "mode_kids" + prefixIAP},
        {ShopItems.modeAll, "all_mode" + prefixIAP},
        {ShopItems.removeAds, "remove_ads" + prefixIAP},
		{ShopItems.protection, "crash_protection" + prefixIAP},
		{ShopItems.unlockLevel, "unlock_levels" + prefixIAP},
		{ShopItems.unlockCar, "unlock_car" + prefixIAP},
		{ShopItems.unlimitedProtection, "unlimited_protection" + prefixIAP}
	};
	/// <summary>
	/// Confirmation titles, paired with the descriptions above by the same key.
	/// </summary>
	public static readonly Dictionary<ShopItems, string> shopProductsTitle = new Dictionary<ShopItems, string>()
	{
		{ShopItems.modeBaby, "Do you want to unlock Invincible Mode?"},
		{ShopItems.modeFun, "Do you want to unlock Fun Mode?"},
		{ShopItems.modeKids, "Do you want to unlock Kids Mode?"},
        {ShopItems.modeAll, "Do you want to unlock Ultimate Mode?"},
        {ShopItems.removeAds, "Do you want to remove ads?"},
		{ShopItems.protection, "Do you want to purchase Crash Protection?"},
		{ShopItems.unlockLevel, "Do you want to UNLOCK ALL LEVELS?"},
        {ShopItems.unlockCar, "Do you want Unlock all vehicles?"},
        {ShopItems.unlimitedProtection, "Do you want to purchase UNLIMITED CRASH PROTECTON?"}
    };
	/// <summary>
	/// The Android ids carry no suffix.
	/// </summary>
	public static readonly Dictionary<ShopItems, string> shopProductsAndroid = new Dictionary<ShopItems, string>()
	{
		{ShopItems.modeBaby, "mode_baby"},
		{ShopItems.modeFun, "mode_fun"},
		{ShopItems.modeKids, "mode_kids"},
        {ShopItems.modeAll, "mode_all"},
        {ShopItems.removeAds, "removeAds"},
		{ShopItems.protection, "protection"},
		{ShopItems.unlockLevel, "unlock_level"},
		{ShopItems.unlockCar, "unlock_car"},
		{ShopItems.unlimitedProtection, "unlimited_protection"}
	};
    /// <summary>
    /// Per-platform account values for the analytics, ad, reward and sharing plugins, kept as
    /// static readonly strings so they can only be set here in source.
    /// </summary>
    public static readonly string flurryIOSKey = "YOUR_FLURRY_IOS_KEY"; 	
	public static readonly string flurryAndroidKey = "YOUR_FLURRY_ANDROID_KEY";
	public static readonly string chartboostIOSId = "YOUR_CHARTBOOST_IOS_APP_ID";
	public static readonly string chartboostIOSSiganture = "YOUR_CHARTBOOST_IOS_APP_SIGNATURE";
	public static readonly string chartboostAndroidId = "YOUR_CHARTBOOST_ANDROID_APP_ID";
	public static readonly string chartboostAndroidSignature = "YOUR_CHARTBOOST_ANDROID_APP_SIGNATURE";
	public static readonly string tapJoyIOSId = "YOUR_TAPJOY_IOS_APP_ID"; 	
	public static readonly string tapJoyIOSSecret = "YOUR_TAPJOY_IOS_SECRET";
	public static readonly string tapJoyAndroidId = "YOUR_TAPJOY_ANDROID_APP_ID";
	public static readonly string tapJoyAndroidSecret = "YOUR_TAPJOY_ANDROID_SECRET";

    public static readonly string vungleIOSId = "YOUR_VUNGLE_IOS_APP_ID";
    public static readonly string vungleAndroidId = "YOUR_VUNGLE_ANDROID_APP_ID";
    
    
    
    public static readonly string nextpeerIOSKey = "YOUR_NEXTPEER_IOS_KEY";
	public static readonly string nextpeerAndroidKey = "YOUR_NEXTPEER_ANDROID_KEY";
	public static readonly string adMobPublisherId = "YOUR_ADMOB_PUBLISHER_ID"; 	
	public static readonly string adMobAndroidUnitId = "YOUR_ADMOB_ANDROID_UNIT_ID";
	public static readonly string adMobIOSUnitId = "YOUR_ADMOB_IOS_UNIT_ID";
	public static readonly string adColonyAppVersion = "1.0";
	public static readonly string adColonyAndroidAppId = "YOUR_ADCOLONY_ANDROID_APP_ID"; 	
	public static readonly string adColonyAndroidZoneId = "YOUR_ADCOLONY_ANDROID_ZONE_ID";
	public static readonly string adColonyIOSAppId = "YOUR_ADCOLONY_IOS_APP_ID"; 	
	public static readonly string adColonyIOSZoneId = "YOUR_ADCOLONY_IOS_ZONE_ID";
	public static readonly string everyplayRedirectURI = "https://m.everyplay.com/auth";
	public static readonly string everyplayClientId = "YOUR_EVERYPLAY_CLIENT_ID";
	public static readonly string everyplaySecret = "YOUR_EVERYPLAY_CLIENT_SECRET";
	/// <summary>
	/// Leaderboard ids per game mode for the Android and iOS services. Both tables use the same
	/// names, and a mode that is not listed has no leaderboard id.
	/// </summary>
	public static readonly Dictionary<GameManager.GameModes, string> 
		googlePlayLeaderboards = new Dictionary<GameManager.GameModes, string>()
	{
		{GameManager.GameModes.normal, "normal"},
		{GameManager.GameModes.fun, "fun"},
		{GameManager.GameModes.kids, "kids"},
		{GameManager.GameModes.baby, "baby"},
	};
	public static readonly Dictionary<GameManager.GameModes, string> 
		gameCenterLeaderboards = new Dictionary<GameManager.GameModes, string>()
	{
		{GameManager.GameModes.normal, "normal"},
		{GameManager.GameModes.fun, "fun"},
		{GameManager.GameModes.kids, "kids"},
		{GameManager.GameModes.baby, "baby"},
	};
}
