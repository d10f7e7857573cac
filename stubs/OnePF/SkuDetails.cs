// Stand-in for OnePF's SkuDetails: a product as the store lists it.
namespace OnePF
{
	public class SkuDetails
	{
		public string Sku { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public string Price { get; set; }
		public string PriceValue { get; set; }
		public string CurrencyCode { get; set; }
	}
}
