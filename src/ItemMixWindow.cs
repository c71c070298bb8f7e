/*
 * Runs a two-step material picker. In item-select mode, tapping an icon records it as selected and
 * switches to count-select mode, where the other grid icons slide aside, the chosen one moves to
 * the center and the count buttons appear after a short delay. Count buttons go through
 * ChangeUseNum, which clamps the chosen icon's selectNum and refreshes which buttons are usable.
 * Tapping again or cancelling returns to item-select mode, which resets every icon's count to 1,
 * reverses the centering tween and reports the selection state to sceneMgr.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemMixWindow : MonoBehaviour
{
	public enum MODE
	{
		IETM_SELECT,
		NUM_SELECT,
	};

	private const float OUTSIDE_DISTANCE = 600; // 移動距離
	private const float TWEEN_DELAY = 0.15f;	// 表示遅延秒数
	private const string NUM_SELECT_STR = "使用個数選択";
	private const string ITEM_SELECT_STR = "使用アイテム選択";

	private MODE mode = MODE.IETM_SELECT;

	public ItemMixIcon selected;
	private TweenPosition selectedIconBack;

	[Space()]
	public UIButton mixButton;
	public UIButton cancelButton;
	public UILabel noItemLabel;
	public UILabel getExpLabel;
	public UILabel modeLabel;
	public UIGrid iconGrid;
	public TweenWindow numButtonTween;
	public List<UIButton> numButtons;
	public List<UIButton> minButtons;
	public List<UIButton> plusButtons;
	public MemoryMixMgr sceneMgr;


	/// <summary>
	/// Coroutine that waits the given seconds and then runs the callback once.
	/// </summary>
	private IEnumerator DoCallWaitForSeconds(float seconds, EventDelegate.Callback cb)
	{
		yield return new WaitForSeconds(seconds);
		cb();
	}

	public void SetMode(MODE _mode)
	{
		mode = _mode;
		switch (mode)
		{
		case MODE.NUM_SELECT:
			// A zero change keeps the count but refreshes the plus/minus button states for the new
			// selection.
			ChangeUseNum(0);
			modeLabel.text = NUM_SELECT_STR;
			StartCoroutine(DoCallWaitForSeconds(TWEEN_DELAY, delegate()
			{
				numButtonTween.gameObject.SetActive(true);
				numButtonTween.Show();
			}));
			// The grid is laid out first, so the x positions compared below reflect the current
			// arrangement.
			iconGrid.Reposition();
			foreach (Transform obj in iconGrid.transform)
			{
				if (obj != selected.transform)
				{
					// Icons left of the selected one are sent OUTSIDE_DISTANCE to the left and the
					// others to the right, keeping their y.
					if (selected.transform.localPosition.x > obj.localPosition.x)
					{
						obj.GetComponent<ItemMixIcon>().SetTweenPos(new Vector3(-OUTSIDE_DISTANCE, obj.transform.localPosition.y,0));
					}
					else
					{
						obj.GetComponent<ItemMixIcon>().SetTweenPos(new Vector3(OUTSIDE_DISTANCE, obj.transform.localPosition.y, 0));
					}
					obj.GetComponent<TweenWindow>().Show();
				}
				else
				{
					// The selected icon gets its own added tween to the origin, kept so
					// item-select mode can play it backwards.
					selectedIconBack = MoveTo(obj, Vector3.zero);
				}
			}
			break;
		case MODE.IETM_SELECT:
			modeLabel.text = ITEM_SELECT_STR;
			if (selected != null)
			{
				selected.isSelected = false;
				selected.OnValidate();
			}
			noItemLabel.gameObject.SetActive(false);
			numButtonTween.Hide(() => { numButtonTween.gameObject.SetActive(false);});
			iconGrid.Reposition();
			bool hasNoItemFlag = true;
			foreach (Transform obj in iconGrid.transform)
			{
				ItemMixIcon icon = obj.GetComponent<ItemMixIcon>();
				// Every icon's count returns to 1 on coming back, so a previous choice does not
				// carry over.
				icon.selectNum = 1;
				if (icon.ownNum > 0)
				{
					hasNoItemFlag = false;
				}
				if (selected != null && obj != selected.transform)
				{
					if (selected.transform.localPosition.x > obj.localPosition.x)
					{
						obj.GetComponent<ItemMixIcon>().SetTweenPos(new Vector3(-OUTSIDE_DISTANCE, obj.transform.localPosition.y, 0));
					}
					else
					{
						obj.GetComponent<ItemMixIcon>().SetTweenPos(new Vector3(OUTSIDE_DISTANCE, obj.transform.localPosition.y, 0));
					}
					AssetLoader.Instance.StartCoroutine(obj.GetComponent<TweenWindow>().DelayHide(TWEEN_DELAY));
				}
			}
			// The empty notice shows only when no icon has a positive owned count.
			noItemLabel.gameObject.SetActive(hasNoItemFlag);
			if (selectedIconBack != null)
			{
				selectedIconBack.PlayReverse();
				TweenPosition backTween = selectedIconBack;
				// The added tween is destroyed once its reverse finishes, so each visit to
				// count-select starts with a fresh one from MoveTo.
				EventDelegate.Add(backTween.onFinished,delegate () {
					Destroy(backTween);
				});
			}
			if(sceneMgr != null)
			{
				sceneMgr.SetMemoryData(MemoryMixMgr.SetMemoryDataMode.MixSelMaterial);
			}
			break;
		}
	}

	//アイテムアイコンをタップした結果
	public void tapItemIcon(ItemMixIcon icon)
	{
		switch (mode)
		{
		case MODE.IETM_SELECT:
			selected = icon.GetComponent<ItemMixIcon>();
			SetMode(MODE.NUM_SELECT);
			break;
		case MODE.NUM_SELECT:
			SetMode(MODE.IETM_SELECT);
			break;
		}
	}

	//上に出ている合成素材材料を変更するボタン
	public void TapCancelButton()
	{
		switch (mode)
		{
		case MODE.IETM_SELECT:
			if (sceneMgr != null)
			{
				sceneMgr.Cancel();
			}
			break;
		case MODE.NUM_SELECT:
			SetMode(MODE.IETM_SELECT);
			break;
		}
		// This runs after either mode branch, so the mix button always ends disabled and MixNoSel
		// replaces the MixSelMaterial state that SetMode just reported.
		mixButton.setBtnColorInChild(Color.gray, true);
		mixButton.enabled = false;
		if (sceneMgr != null)
		{
			sceneMgr.SetMemoryData(MemoryMixMgr.SetMemoryDataMode.MixNoSel);
		}
	}

	public void ChangeUseNum(int num)
	{
		if (selected != null)
		{
			if (num > 0)
			{
				// At max level a positive change returns early and leaves the count and the
				// buttons as they were.
				if (sceneMgr.previewMemoryData.memoryStatus.lvMax == sceneMgr.previewMemoryData.memoryStatus.lv)
					return;
				int nextExp = sceneMgr.caluculationNeedNextExp_MaxLevel(sceneMgr.previewMemoryData.memoryStatus.lv, sceneMgr.previewMemoryData.memoryStatus.lvMax, sceneMgr.previewMemoryData.rarity);
				// Items needed to reach the target exp are the remaining exp divided by the
				// per-item exp, scaled by the campaign rate when one is active. Example: target
				// 500, current 120 and 100 per item give 380/100 = 3, and the +1 below makes 4 to
				// cover the remainder that integer division drops, so a +10 press is cut to 4.
				int needNum = (nextExp - sceneMgr.previewMemoryData.exp) / (int)(sceneMgr.itemMixGetExpList[selected.getId()] * (AppMgr.getNowCampaignEXP() != null ? AppMgr.getNowCampaignEXP().mixExpRate : 1.0f));
				needNum += 1;
				if(needNum < num)
					num = needNum;
			}
			// The result is clamped to 1..ownNum: with selectNum 3 and ownNum 5, +10 becomes 5 and
			// -10 becomes 1.
			if (selected.selectNum + num <= 1)
			{
				selected.selectNum = 1;
			}
			else if (selected.selectNum + num > selected.ownNum)
			{
				selected.selectNum = selected.ownNum;
			}
			else
			{
				selected.selectNum += num;
			}
			selected.OnValidate();
			if (sceneMgr != null)
			{
				sceneMgr.SetMemoryData(MemoryMixMgr.SetMemoryDataMode.MixSelMaterial);
			}
			// All count buttons are enabled first. The checks below then gray out plus at max
			// level or full count, and minus at 1.
			foreach(var btn in numButtons)
			{
				btn.setBtnColorInChild(Color.white, true);
				btn.enabled = true;
			}
			if (sceneMgr.previewMemoryData.memoryStatus.lvMax == sceneMgr.previewMemoryData.memoryStatus.lv 
				|| selected.selectNum >= selected.ownNum)
			{
				foreach (var btn in plusButtons)
				{
					btn.setBtnColorInChild(Color.gray, true);
					btn.enabled = false;
				}
			}
			if (selected.selectNum <= 1)
			{
				foreach (var btn in minButtons)
				{
					btn.setBtnColorInChild(Color.gray, true);
					btn.enabled = false;
				}
			}
		}
	}

	public void AddUseNum1()
	{
		ChangeUseNum(1);
	}

	public void AddUseNum10()
	{
		ChangeUseNum(10);
	}

	public void MinUseNum1()
	{
		ChangeUseNum(-1);
	}

	public void MinUseNum10()
	{
		ChangeUseNum(-10);
	}

	private TweenPosition MoveTo(Transform obj, Vector3 toPos)
	{
		// Each call adds a new TweenPosition component rather than reusing one.
		TweenPosition tween = obj.gameObject.AddComponent<TweenPosition>();
		tween.from = obj.localPosition;
		tween.to = toPos;
		tween.animationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
		tween.duration = TWEEN_DELAY;
		tween.tweenFactor = 0;
		tween.PlayForward();
		return tween;
	}

	void Start ()
    {
        
    }
	
	void Update ()
    {
        
    }
}
