// Stand-in for OnePF's SearchStrategy.
namespace OnePF
{
	public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }
}
