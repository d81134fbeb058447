/*
 * Stand-in for the phone store's billing plugin. It knows the gem products the game lists (from
 * payment/get_list) and answers every purchase unpaid: no receipt, so no gems. Only the tests may
 * put a store that takes payment in its place, to see the paid path.
 */
using System;
using System.Collections.Generic;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace Billing
{
	public static class StoreBilling
	{
		/// <summary>
		/// The store's answer to a purchase: its receipt, or null when nothing was paid. This
		/// store never takes payment.
		/// </summary>
		internal static Func<string, string> Store = productId => null;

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
			onDone(_products.Contains(productId) ? Store(productId) : null);
		}
	}
}
