// Stand-in for OnePF's OptionsVerifyMode.
namespace OnePF
{
	public enum OptionsVerifyMode { VERIFY_EVERYTHING }
}
