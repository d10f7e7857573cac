// Stand-in for OnePF's Purchase: a bought product, known by its SKU.
namespace OnePF
{
	public class Purchase
	{
		public string Sku { get; private set; }

		public Purchase(string sku)
		{
			Sku = sku;
		}

		public override string ToString()
		{
			return "SKU:" + Sku;
		}
	}
}
