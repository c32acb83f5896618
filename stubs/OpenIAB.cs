// Stand-in for the OpenIAB billing plug-in (OnePF): only the called members. The store answers unpaid:
// a purchase fails, unless a test's own call to OpenIAB.paid switches it to pay. Paid purchases are held
// until consumed, as a store keeps them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace OnePF
{
	public enum OptionsVerifyMode
	{
		VERIFY_EVERYTHING
	}

	public class Options
	{
		public bool checkInventory;
		public OptionsVerifyMode verifyMode;
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
	}

	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}

	public class Purchase
	{
		public string Sku;
		public string DeveloperPayload;
	}

	public class Inventory
	{
		readonly List<Purchase> purchases;

		internal Inventory(List<Purchase> purchases)
		{
			this.purchases = purchases;
		}

		public bool HasPurchase(string sku) => GetPurchase(sku) != null;

		public Purchase GetPurchase(string sku) => purchases.FirstOrDefault(p => p.Sku == sku);
	}

	public static class OpenIAB
	{
		/// <summary>
		/// Only a test's own call may set this: the stand-in store never takes money.
		/// </summary>
		public static bool paid;
		static readonly HashSet<string> skus = new HashSet<string>();
		static readonly List<Purchase> held = new List<Purchase>();

		public static void mapSku(string sku, string storeName, string storeSku) => skus.Add(sku);

		public static void init(Options options)
		{
			if (options.storeKeys.Count > 0) OpenIABEventManager.billingSupportedEvent?.Invoke();
			else OpenIABEventManager.billingNotSupportedEvent?.Invoke("no store key");
		}

		public static void queryInventory(string[] inAppSkus)
		{
			OpenIABEventManager.queryInventorySucceededEvent?.Invoke(new Inventory(held.Where(p => inAppSkus.Contains(p.Sku)).ToList()));
		}

		public static void purchaseProduct(string sku, string developerPayload = "")
		{
			if (!paid || !skus.Contains(sku))
			{
				OpenIABEventManager.purchaseFailedEvent?.Invoke(-1005, paid ? "unknown sku " + sku : "not paid");
				return;
			}
			var purchase = new Purchase { Sku = sku, DeveloperPayload = developerPayload };
			held.Add(purchase);
			OpenIABEventManager.purchaseSucceededEvent?.Invoke(purchase);
		}

		public static void consumeProduct(Purchase purchase) => held.Remove(purchase);
	}

	public static class OpenIABEventManager
	{
		public static Action billingSupportedEvent;
		public static Action<string> billingNotSupportedEvent;
		public static Action<Inventory> queryInventorySucceededEvent;
		public static Action<string> queryInventoryFailedEvent;
		public static Action<Purchase> purchaseSucceededEvent;
		public static Action<int, string> purchaseFailedEvent;
		public static Action<string> consumePurchaseFailedEvent;
		public static Action<string> transactionRestoredEvent;
		public static Action restoreSucceededEvent;
		public static Action<string> restoreFailedEvent;
	}
}
