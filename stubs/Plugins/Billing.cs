/*
 * Stand-in for the phone store's billing plugin. It knows the gem products the game lists (from
 * payment/get_list) and answers every purchase unpaid: no receipt, so no gems. Only test code may
 * set AnswerPaid, to see the paid path.
 */
using System;
using System.Collections.Generic;

namespace Billing
{
	public static class StoreBilling
	{
		/// <summary>
		/// Test code only: a purchase is then answered paid, with a receipt.
		/// </summary>
		public static bool AnswerPaid;

		static readonly HashSet<string> _products = new HashSet<string>();

		/// <summary>
		/// Registers the products on sale; onDone gets those the store sells (all of them).
		/// </summary>
		public static void QueryProducts(IEnumerable<string> productIds, Action<string[]> onDone)
		{
			foreach (string id in productIds) _products.Add(id);
			onDone(new List<string>(productIds).ToArray());
		}

		/// <summary>
		/// Buys a product: onDone gets the store's receipt, or null when nothing was paid.
		/// </summary>
		public static void Purchase(string productId, Action<string> onDone)
		{
			bool paid = AnswerPaid && _products.Contains(productId);
			onDone(paid ? "receipt:" + productId + ":" + Guid.NewGuid().ToString("N") : null);
		}
	}
}
