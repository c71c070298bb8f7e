/*
 * A confirm window that, on opening, shows the user's current paid and free stone counts.
 */
using UnityEngine;

public class StoneConfirm : WindowTweenScale {
	
	public UILabel stonePayLabel;
	public UILabel stoneFreeLabel;

	public override void openWindow () {
		base.openWindow();

		stonePayLabel.text = AppMgr.userData.nowStonePay.ToString();
		stoneFreeLabel.text = AppMgr.userData.nowStoneFree.ToString();
	}

}
