/*
 * Shows the New Year points contest as a ratio bar and switches the background to match the user's
 * partition.
 */
using UnityEngine;

public class NewYearBtn : MonoBehaviour
{
	public ProgressUpdateBar progressUpdateBar;
	public UILabel userTeamLabel;

	public GameObject NewYearRedBg;
	public GameObject NewYearWhiteBg;

    void Start()
    {
    }

    public void setInfo()
    {
        float value = 0.0f;

        if(AppMgr.newYearPt1 == 0 && AppMgr.newYearPt2 == 0)
        {
            value = 0.5f;
        }
        else
        {
            // The bar shows the second side's share of all points; for example, 30 and 10 give 10
            // / 40 = 0.25. The zero case above avoids dividing by zero.
            value = (float)AppMgr.newYearPt2 / (float)(AppMgr.newYearPt1 + AppMgr.newYearPt2);
        }
        this.progressUpdateBar.setValue(value);

		// Partition 1 shows the red background, and any other ID shows the white one.
		if(AppMgr.newYearPartitionId == 1)
		{
			this.NewYearRedBg.gameObject.SetActive(true);
			this.NewYearWhiteBg.gameObject.SetActive(false);
		}
		else 
		{
			this.NewYearRedBg.gameObject.SetActive(false);
			this.NewYearWhiteBg.gameObject.SetActive(true);
		}
    }

    void Update()
    {

    }
}
