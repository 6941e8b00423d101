// Stand-ins for the store, ads, analytics, rewarded-video and native-dialog plug-ins. The store
// answers unpaid; ads and videos play at once; a dialog waits for the user's yes or no.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }
	public class ShowOptions { public Action<ShowResult> resultCallback; }
	public static class Advertisement
	{
		public static bool allowPrecache, isSupported = true;
		public static void Initialize(string gameId, bool testMode) { }
		/// <summary>
		/// Show plays nothing and reports Finished to the callback at once; Unity Ads shows an ad
		/// and reports its result when the ad ends or fails.
		/// </summary>
		public static void Show(string zoneId = null, ShowOptions options = null) {
			Debug.Log("[ad] " + (zoneId ?? "default") + " plays");
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
		}
	}
}

namespace UnityEngine.Cloud.Analytics
{
	public static class UnityAnalytics
	{
		public static void StartSDK(string projectId) { Debug.Log("[analytics] started"); }
	}
}

public static class SupersonicEvents
{
	public static event Action<Dictionary<string, object>> onRVInitSuccessEvent;
	public static event Action<string> onRVInitFailEvent;
	public static event Action onRVNoMoreOffersEvent;
	public static event Action<int> onRVAdCreditedEvent;
	public static event Action onRVDidCloseEvent;
	public static event Action<string> onRVShowFailEvent;

	internal static void Credited(int credits) {
		if (onRVAdCreditedEvent != null) onRVAdCreditedEvent(credits);
		if (onRVDidCloseEvent != null) onRVDidCloseEvent();
	}
}

public static class Supersonic
{
	public static void init() { }
	public static void initRewardedVideo(string appKey, string userId) { }
	public static void showRewardedVideo() {
		Debug.Log("[video] rewarded video plays");
		SupersonicEvents.Credited(1);
	}
}

public class IAPProduct
{
	public string productId;
}

public class GooglePurchase
{
	public enum GooglePurchaseState { Purchased, Canceled, Refunded }
	public string productId;
	public GooglePurchaseState purchaseState;
}

/// <summary>A store with no payment behind it: every purchase comes back unpaid.</summary>
public static class IAP
{
	public static List<GooglePurchase> androidPurchasedItems = new List<GooglePurchase>();
	public static void init(string key) { }
	public static void requestProductData(string[] iosProductIds, string[] androidProductIds, Action<List<IAPProduct>> completion) {
		completion(androidProductIds.Select(id => new IAPProduct { productId = id }).ToList());
	}
	public static void purchaseConsumableProduct(string productId, Action<bool, string> completion) { Purchase(productId, completion); }
	public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completion) { Purchase(productId, completion); }
	/// <summary>
	/// Every purchase completes at once as unpaid and without a store dialog, so no product is ever
	/// bought here.
	/// </summary>
	static void Purchase(string productId, Action<bool, string> completion) {
		Debug.Log("[store] " + productId + ": not paid");
		completion(false, productId);
	}
	public static void restoreCompletedTransactions(Action<string> completion) {
		Debug.Log("[store] nothing to restore");
	}
}

public enum MNDialogResult { YES, NO }

public class CEvent
{
	public EventDispatcher dispatcher;
	public object data;
}

public class EventDispatcher
{
	readonly Dictionary<string, List<Action<CEvent>>> listeners = new Dictionary<string, List<Action<CEvent>>>();
	public void addEventListener(string name, Action<CEvent> listener) {
		if (!listeners.ContainsKey(name)) listeners[name] = new List<Action<CEvent>>();
		listeners[name].Add(listener);
	}
	public void removeEventListener(string name, Action<CEvent> listener) {
		if (listeners.ContainsKey(name)) listeners[name].RemoveAll(l => l.Method == listener.Method && l.Target == listener.Target);
	}
	public void dispatch(string name, object data) {
		if (!listeners.ContainsKey(name)) return;
		foreach (var l in listeners[name].ToList()) l(new CEvent { dispatcher = this, data = data });
	}
}

/// <summary>A yes/no dialog on the host's screen; the answer dispatches "complete".</summary>
public class MobileNativeDialog : EventDispatcher
{
	public static MobileNativeDialog open;
	public string title, message;
	public MobileNativeDialog(string title, string message) {
		this.title = title;
		this.message = message;
		open = this;
		Debug.Log("[dialog] " + title + " " + message + " (yes/no)");
	}
	public static void Answer(bool yes) {
		MobileNativeDialog d = open;
		open = null;
		if (d != null) d.dispatch("complete", (int)(yes ? MNDialogResult.YES : MNDialogResult.NO));
	}
}

public class MobileNativeMessage
{
	public MobileNativeMessage(string title, string message) { Debug.Log("[message] " + title + ": " + message); }
}
