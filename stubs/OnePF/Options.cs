// Stand-in for OnePF's Options: the billing set-up, only held.
using System.Collections.Generic;

namespace OnePF
{
	public class Options
	{
		public OptionsVerifyMode verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
		public bool checkInventory = true;
		public int checkInventoryTimeoutMs = 10000;
		public int discoveryTimeoutMs = 5000;
		public string[] availableStoreNames = new string[0];
		/// <summary>The library's own spelling.</summary>
		public string[] prefferedStoreNames = new string[0];
		public SearchStrategy storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
	}
}
