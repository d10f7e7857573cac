/// <summary>
/// When used inside a cave, it consumes the amount, closes the backpack and travels to the saved
/// quick-return point, or to the born point if none is set. Outside a cave it only shows a message.
/// </summary>
public class LeaveCave : Item
{
	public override void ApplyUsingInPanel(int useAmount)
	{
		if (TransferManager.Instance.IsInCave())
		{
			Panel_Backpack.Instance.Refresh(-useAmount);
			Panel_Backpack.Instance.Close();
			FastTravelPoint fastTravelPoint = DataManager.I.currData.quickRetuenPos;
			if (fastTravelPoint != null)
			{
				MapManager.Instance.FastTravel(fastTravelPoint, null, null);
			}
			else
			{
				MapManager.Instance.ForceToBornPoint(null);
			}
		}
		else
		{
			UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k111019", true), null);
		}
	}
}
