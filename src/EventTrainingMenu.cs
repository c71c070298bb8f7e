/*
 * A single prefab-based row in the event training list: createInstance spawns and parents it, and
 * setInfo fills its labels and picks at most one of the lock, clear and new markers from the menu
 * data and the event's current points.
 */
using UnityEngine;

public class EventTrainingMenu : MonoBehaviour
{
	public UIButton bgButton;
	public UIButton rewardButton;
	
	public UILabel trainingName;
	public UILabel levelLabel;
	public UILabel costLabel;
	public ABSprite rewardSprite;
	public EventTrainingData.EventTrainingMenuInfo trainingMenu;
    public UILabel clearLabel;
	public UILabel newLabel;
	
	public GameObject lockObj;
	public UILabel lockPointLabel;
	
	/// <summary>
	/// Loads the prefab from Resources, parents it under the given transform and resets its local
	/// position and scale so the grid decides where it goes.
	/// </summary>
	public static EventTrainingMenu createInstance(Transform parentTrans)
	{
		EventTrainingMenu instance = Instantiate(Resources.Load<EventTrainingMenu>("Prefab/Training/Dynamic/EventTrainingMenu")) as EventTrainingMenu;
		instance.transform.parent = parentTrans;
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localScale = Vector3.one;
	
		return instance;
	}
	
	/// <summary>
	/// Shows at most one marker: lock comes first while points fall short, then clear, then new.
	/// </summary>
	public void setInfo(EventTrainingData.EventTrainingMenuInfo menuInfo,int nowEventPoint = 0)
	{
		trainingMenu = menuInfo;
		
		trainingName.text = menuInfo.trainingData.trainingName;
		levelLabel.text = menuInfo.trainingLevelName;
		costLabel.text = menuInfo.trainingData.cost.ToString();
		newLabel.gameObject.SetActive(false);
		clearLabel.gameObject.SetActive(false);
		
		if(lockObj)
		{
			// With unLockPoint 500 and nowEventPoint 320, the row is locked and shows 180Pt!!.
			// With the default of 0 points, any positive unlock point locks the row.
			bool isLock = nowEventPoint < menuInfo.trainingData.unLockPoint;
			
			lockObj.SetActive(isLock);
			if(isLock)
			{
				lockPointLabel.text = string.Format("{0}Pt!!",menuInfo.trainingData.unLockPoint - nowEventPoint);
			}else
			{
                if (menuInfo.trainingData.isClear)
                {
                    clearLabel.gameObject.SetActive(true);
                    // Returning here keeps the new label hidden on cleared rows.
                    return;
                }
                if (menuInfo.trainingData.isNew)
                {
                    newLabel.gameObject.SetActive(true);
                }
			}
		}else
		{
            if (menuInfo.trainingData.isClear)
            {
                clearLabel.gameObject.SetActive(true);
                return;
            }
            if (menuInfo.trainingData.isNew)
            {
                newLabel.gameObject.SetActive(true);
            }
		}
	}
	
	/// <summary>
	/// NEWラベルを削除
	/// </summary>
	public void newLabelOff()
	{
		newLabel.gameObject.SetActive(false);
	}
}
