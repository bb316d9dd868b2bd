// Stand-in for the Become billing SDK: every purchase answers unpaid and grants nothing; only a test's own call can make one succeed.
using System;
using UnityEngine;

public class BecomeInappManager : MonoBehaviour
{
	public class Product
	{
		public string product_id;
		public int product_give_cash;
		public int product_cost;
	}

	public static event Action<Product> PurchaseSucceedEvent;

	public void Init() => Debug.Log("[Billing] init");

	public void InappPurchase(string productId) => Debug.Log("[Billing] " + productId + ": the billing stand-in answers unpaid; nothing granted");

	// For tests only: makes a purchase succeed.
	public static void TestPurchaseSucceed(Product product) => PurchaseSucceedEvent?.Invoke(product);
}
