// Stand-in for the store's product data: no product has a price, a purchase or a subscription
// unless a test's own call sets one.
using System.Collections.Generic;

namespace UnityEngine.Purchasing {

	public class ProductMetadata {
		public decimal localizedPrice;
		public string isoCurrencyCode;
	}

	public class Product {
		public ProductMetadata metadata = new ProductMetadata();
		public bool hasReceipt;
		public bool isSubscribed;
	}

	public static class StoreProducts {
		private static readonly Dictionary<string, Product> products = new Dictionary<string, Product>();

		public static IEnumerable<Product> all => products.Values;

		public static Product WithID(string id) {
			if (!products.TryGetValue(id, out Product product)) {
				product = products[id] = new Product();
			}
			return product;
		}

		public static void clear() => products.Clear();
	}
}
