/*
 * Shows the two team point totals of a New Year contest as a split bar and marks the player's team
 * by partition id.
 */
using UnityEngine;

public class NewYearBlockView : MonoBehaviour {

    public ProgressUpdateBar progressUpdateBar;
    public UILabel newYearPt1;
    public UILabel newYearPt2;

    public UILabel newYearTeam1;
    public UILabel newYearTeam2;

    void Start()
    {

    }

    public void setInfo()
    {
        float prog = 0;

        // The bar is pt2's share of the total, so 300 and 100 give 0.25. When both are zero the
        // division would give no number, so the bar shows an even 0.5.
        if (AppMgr.newYearPt1 == 0 && AppMgr.newYearPt2 == 0)
        {
            prog = 0.5f;
        }
        else
        {
            prog = (float)AppMgr.newYearPt2 / (float)(AppMgr.newYearPt1 + AppMgr.newYearPt2);
        }
        progressUpdateBar.setValue(prog);

        newYearPt2.text = AppMgr.newYearPt1.ToString("N0") + "pt";
        newYearPt1.text = AppMgr.newYearPt2.ToString("N0") + "pt";


        // Partition 1 shows the first team label, and any other value shows the second.
        if (AppMgr.newYearPartitionId == 1)
        {
            newYearTeam1.gameObject.SetActive(true);
            newYearTeam2.gameObject.SetActive(false); 
        }
        else
        {
            newYearTeam1.gameObject.SetActive(false);
            newYearTeam2.gameObject.SetActive(true); 
        }
    }

	void Update()
	{

	}
}
