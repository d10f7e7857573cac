// Stand-in for OnePF's Inventory: owned purchases and listed products.
using System.Collections.Generic;

namespace OnePF
{
	public class Inventory
	{
		readonly List<Purchase> purchases;
		readonly List<SkuDetails> skus;

		public Inventory(List<Purchase> purchases, List<SkuDetails> skus)
		{
			this.purchases = new List<Purchase>(purchases);
			this.skus = new List<SkuDetails>(skus);
		}

		public List<Purchase> GetAllPurchases()
		{
			return new List<Purchase>(purchases);
		}

		public List<SkuDetails> GetAllAvailableSkus()
		{
			return new List<SkuDetails>(skus);
		}
	}
}
