using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One draw page: banner, currency counters, closing date, bonus gauge and a row of draw buttons,
/// built by Create from a GashaData.
/// </summary>
public class GashaPage : MonoBehaviour
{
	public UISprite m_CaptionSprite;

	public UISprite m_AppealSprite;

	public UISprite m_BadgeSprite;

	public UISprite[] m_ItemIcons;

	public UILabel m_DateLabel;

	public UILabel[] m_NowMoneyLabel;

	public GameObject m_NowMoneyObj;

	public UIGrid m_ButtonParent;

	public GashaBtn m_GashaBtn;

	public static GashaMgr m_GashaMgr;

	public GameObject nowMoneySecondObj;

	public PileupGashaGauge m_GashaGauge;

	[Space]
	public int m_CaptionId;

	public int m_AppealId;

	public int m_BadgeId;

	public string m_DateText;

	public List<int> m_ItemIdList = new List<int>();

	public List<int> m_NowMoney = new List<int>();

	public GashaDef.DispMode disp_mode = GashaDef.DispMode.ACTION;

	private GashaData m_GashaData;

	public ABTexture m_RollImage;

	public int m_RollImgId;

	public TweenWindow m_RollImageTween;

	public void ShowImage()
	{
		if (!m_RollImageTween.isShow)
		{
			m_RollImageTween.Show(null);
		}
	}

	public void HideImage()
	{
		if (m_RollImageTween.isShow)
		{
			m_RollImageTween.Hide(null);
		}
	}

	/// <summary>
	/// Instantiates the page prefab under Parent and fills it from data. Buttons are disabled when
	/// a free-point lot exists and the player has zero free points.
	/// </summary>
	public static GashaPage Create(Transform Parent, GashaData data)
	{
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/Gasha/Dynamic/GashaPage"));
		obj.transform.parent = Parent;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		GashaPage component = obj.GetComponent<GashaPage>();
		component.m_GashaData = data;
		component.m_CaptionId = data.titleImgId;
		component.m_AppealId = data.appealImgId;
		component.m_BadgeId = data.badgeImgId;
		component.m_RollImgId = data.firstRollImgId;
		int freePointsEmpty = 0;
		// Collects one counter per distinct currency item. Insert at index 0 means the last
		// distinct item seen ends up first, so m_ItemIdList and m_NowMoney stay index-aligned with
		// each other and with m_ItemIcons and m_NowMoneyLabel.
		foreach (int key in data.lotList.Keys)
		{
			GashaData.Lot nowLot = data.GetNowLot(key);
			int nowMoney = 0;
			switch (GashaDef.To_GashaType(nowLot.itemID))
			{
			case GashaDef.GashaType.MONEY:
				nowMoney = AppMgr.userData.getTotalStone();
				break;
			case GashaDef.GashaType.POINT:
				nowMoney = AppMgr.userData.nowGashaPoint;
				break;
			case GashaDef.GashaType.FREE_POINT:
				nowMoney = AppMgr.userData.nowFreeGashaPoint;
				// Free-point draws hide the currency counter block.
				component.m_NowMoneyObj.SetActive(false);
				if (AppMgr.userData.nowFreeGashaPoint == 0)
				{
					// Sticky flag: once any free-point lot finds zero points, every button created
					// below is greyed out, not only the free one.
					freePointsEmpty = 1;
				}
				break;
			case GashaDef.GashaType.TICKET:
			{
				int value = 0;
				if (AppMgr.userData.itemValueList.ContainsKey(nowLot.itemID))
				{
					value = AppMgr.userData.itemValueList[nowLot.itemID];
				}
				nowMoney = value;
				break;
			}
			default:
				nowMoney = 0;
				break;
			}
			bool listed = false;
			foreach (int item in component.m_ItemIdList)
			{
				if (item == nowLot.itemID)
				{
					listed = true;
					break;
				}
			}
			if (!listed)
			{
				component.m_ItemIdList.Insert(0, nowLot.itemID);
				component.m_NowMoney.Insert(0, nowMoney);
			}
		}
		// Japanese calendar formatting is applied only to the month, day and weekday part; the
		// year comes from the invariant "yyyy" call before it.
		System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo("ja-JP", true);
		cultureInfo.DateTimeFormat.Calendar = new System.Globalization.JapaneseCalendar();
		// MaxValue and MinValue both mean "no closing date", so the date row is hidden and
		// collapsed to zero height.
		if (data.endDate == DateTime.MaxValue || data.endDate == DateTime.MinValue)
		{
			component.m_DateLabel.transform.parent.gameObject.SetActive(false);
			component.m_DateLabel.height = 0;
		}
		else
		{
			component.m_DateText = data.endDate.ToString("yyyy") + data.endDate.ToString(" M/d(ddd) H:mm", cultureInfo) + " まで";
		}
		int layoutType = data.layoutType;
		// Layout type 3 is the only layout that uses the bonus gauge, and the gauge is shown only
		// when there is a positive maximum to fill toward.
		if (layoutType == (int)GashaDef.GashaLayoutType.PILEUP_GAUGE && component.m_GashaGauge != null)
		{
			if (data.eventTrainingGashaData != null && data.maxPileupPoint > 0)
			{
				component.m_GashaGauge.gameObject.SetActive(true);
				component.m_GashaGauge.Set(data.eventTrainingGashaData.totalPoint, data.maxPileupPoint);
				if (component.m_GashaGauge.pointNameLabel != null)
				{
					component.m_GashaGauge.pointNameLabel.text = data.pileupPointName;
				}
			}
			else
			{
				component.m_GashaGauge.gameObject.SetActive(false);
			}
		}
		GashaBtn.SIZE_TYPE sizeType = GashaBtn.SIZE_TYPE.BIG;
		// More than two lots switch to small buttons in 180-wide cells; otherwise big buttons use
		// 360-wide cells.
		if (data.lotList.Keys.Count > 2)
		{
			sizeType = GashaBtn.SIZE_TYPE.SMALL;
			component.m_ButtonParent.cellWidth = 180f;
		}
		else
		{
			sizeType = GashaBtn.SIZE_TYPE.BIG;
			component.m_ButtonParent.cellWidth = 360f;
		}
		foreach (int key2 in data.lotList.Keys)
		{
			// m_GashaBtn keeps only the last button created.
			component.m_GashaBtn = GashaBtn.Create(component.m_ButtonParent.transform, data, key2, sizeType);
			if (freePointsEmpty == 1)
			{
				component.m_GashaBtn.m_Button.isEnabled = false;
				component.m_GashaBtn.m_Button.setBtnColorInChild(Color.gray, true);
				component.m_GashaBtn.m_AppealSprite.gameObject.SetActive(false);
			}
		}
		component.m_ButtonParent.Reposition();
		// Applies the collected ids and counts to sprites and labels.
		component.OnValidate();
		return component;
	}

	public void GaugeUpdate()
	{
		if (m_GashaData != null && m_GashaData.eventTrainingGashaData != null)
		{
			m_GashaGauge.Set(m_GashaData.eventTrainingGashaData.totalPoint, m_GashaData.maxPileupPoint);
		}
	}

	/// <summary>
	/// Refreshes counters from current user data in m_ItemIdList order. Values above 99999 show as
	/// "99999+". An unknown type keeps the previous item's value in num2.
	/// </summary>
	public void UpdateItemView()
	{
		if (m_ItemIdList.Count > 0)
		{
			int num = 0;
			int num2 = 0;
			foreach (int item in m_ItemIdList)
			{
				switch (GashaDef.To_GashaType(item))
				{
				case GashaDef.GashaType.MONEY:
					num2 = AppMgr.userData.getTotalStone();
					break;
				case GashaDef.GashaType.POINT:
					num2 = AppMgr.userData.nowGashaPoint;
					break;
				case GashaDef.GashaType.FREE_POINT:
					num2 = AppMgr.userData.nowFreeGashaPoint;
					break;
				case GashaDef.GashaType.TICKET:
				{
					int value = 0;
					if (AppMgr.userData.itemValueList.ContainsKey(item))
					{
						value = AppMgr.userData.itemValueList[item];
					}
					num2 = value;
					break;
				}
				}
				if (num2 <= 99999)
				{
					m_NowMoneyLabel[num].text = num2.ToString();
				}
				else
				{
					m_NowMoneyLabel[num].text = 99999 + "+";
				}
				num++;
			}
		}
	}

	private void OnValidate()
	{
		m_CaptionSprite.spriteName = GashaDef.SNAME_SUFFIX_TITLE + m_CaptionId.ToString("00");
		m_AppealSprite.spriteName = GashaDef.SNAME_SUFFIX_SALE + m_AppealId.ToString("00");
		m_BadgeSprite.spriteName = GashaDef.SNAME_SUFFIX_BADGE + m_BadgeId.ToString("00");
		if (m_ItemIdList.Count > 0)
		{
			for (int i = 0; i < m_ItemIdList.Count; i++)
			{
				m_ItemIcons[i].spriteName = GashaDef.SNAME_SUFFIX_ITEM + m_ItemIdList[i].ToString("00");
				// Defaults to the capped text and overwrites it when the count fits, so 123456
				// shows "99999+" and 500 shows "500".
				m_NowMoneyLabel[i].text = 99999 + "+";
				if (m_NowMoney[i] <= 99999)
				{
					m_NowMoneyLabel[i].text = m_NowMoney[i].ToString();
				}
			}
		}
		nowMoneySecondObj.SetActive(true);
		// The second counter is shown only when there are at least two currencies.
		if (m_ItemIdList.Count <= 1)
		{
			nowMoneySecondObj.SetActive(false);
		}
		m_DateLabel.text = m_DateText;
		// A roll image id of 0 means no image.
		if (m_RollImgId != 0)
		{
			m_RollImage.gameObject.SetActive(true);
			m_RollImage.textureName = m_RollImgId.ToString("00");
			m_RollImage.MakePixelPerfect();
		}
		else
		{
			m_RollImage.gameObject.SetActive(false);
		}
	}
}
