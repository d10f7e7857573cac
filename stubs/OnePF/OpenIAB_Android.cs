// Stand-in for OnePF's OpenIAB_Android: store name constants.
namespace OnePF
{
	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}
}
