// Stand-in for OnePF's OpenIAB_iOS: store name constant.
namespace OnePF
{
	public static class OpenIAB_iOS
	{
		public const string STORE = "appstore";
	}
}
