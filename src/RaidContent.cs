/*
 * Builds one block of a raid detail view from a prefab and lays it out by its TYPE: an image, one
 * or two text boxes, a caption, a reward icon grid, a point-reward list or a banner. Each static
 * factory instantiates the prefab through create and setData, fills the fields for its type, then
 * calls OnValidate, which runs setContent. setContent shows the parts that type uses and scales
 * the rest to zero. Reward, point-reward and banner children are built inside that pass by
 * setReward, createIcons and setBanner, under m_Grid, m_SGrid and m_Banner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class RaidContent : MonoBehaviour
{
	public UISprite m_ImageSprite;

	public UILabel m_TextLabel;

	public UILabel m_TextLabel2;

	public UILabel m_TitleLabel;

	public GameObject m_Content;

	public UIGrid m_Grid;
	public UIGrid m_SGrid;

	public UILabel m_TotalPointLabel;

	public UIGrid m_Banner;

	/// <summary>
	/// Selects which branch of setContent runs, and so which child widgets stay visible.
	/// </summary>
	public enum TYPE
	{
		IMAGE,
		TEXT,
		CAPTION,
		REWARD,
		STACKEDREWARD,
		BANNER,
	}

	/// <summary>
	/// Horizontal offset for the two text labels: m_TextLabel moves right by it and m_TextLabel2
	/// moves left by it. It is also subtracted from both background margins.
	/// </summary>
	public float m_BgWidth;

	[Space(10)]
	public TYPE m_Type;

	public string m_TitleText;

	[Multiline(3)]
	public string m_Text;

	public string m_Text2;
	public string m_SpriteName;

	/// <summary>
	/// Left and right margins are combined with m_BgWidth in setContent to set the TextBG anchors
	/// of both labels.
	/// </summary>
	public float m_BgLeftMergin;

	public float m_BgRightMergin;

	/// <summary>
	/// Holds the reward list for REWARD, and the point rewards, event id and total point for
	/// STACKEDREWARD; the factories append to these lists.
	/// </summary>
	public RaidRewardData m_eventData = new RaidRewardData();
	public RaidDef.RaidBannerData m_raidBannerData = new RaidDef.RaidBannerData ();

	/// <summary>
	/// Event id and total point of the last point-reward list built by createIcons; createIcons
	/// compares the stored id to decide whether existing items can be kept.
	/// </summary>
	private int m_eventId;
	private int m_totalPoint;
	/// <summary>
	/// Point-reward items keyed by their position in the input list, starting at 0.
	/// </summary>
	private Dictionary<int, RaidPointRewardItem> pointRewardItemList = new Dictionary<int, RaidPointRewardItem>();

	private RaidDetailsPopup m_RaidDetail;

	/// <summary>
	/// When _text2 is null the prefab's m_Text2 stays. The second OnValidate re-renders after the
	/// fields are set, because setData already rendered once with the prefab's values.
	/// </summary>
	public static RaidContent createTextContent(Transform _parent,string _title,string _text,string _text2=null)
	{
		var content = RaidContent.create (_parent, 0);
		content.m_Type = TYPE.TEXT;
		content.m_TitleText = _title;
		content.m_Text = _text;
		if (_text2 != null)
		{
			content.m_Text2 = _text2;
		}
		content.OnValidate ();
		return content;
	}

	/// <summary>
	/// Same as createTextContent but also sets m_BgWidth, which spreads the two labels apart. The
	/// create call passes 0, so the width only takes effect in the final OnValidate.
	/// </summary>
	public static RaidContent createTextContentDspWidth(Transform _parent,string _title,string _text,string _text2=null,float _bg_width=0)
	{
		var content = RaidContent.create (_parent,0);
		content.m_Type = TYPE.TEXT;
		content.m_TitleText = _title;
		content.m_Text = _text;
		if (_text2 != null)
		{
			content.m_Text2 = _text2;
		}
		content.m_BgWidth = _bg_width;
		content.OnValidate();
		return content;
	}

	/// <summary>
	/// create image.
	/// </summary>
	/// <param name="_parent"> parent </param>
	/// <param name="_title"> display title </param>
	/// <param name="_sprite_name"> sprite name </param>
	/// <returns></returns>
	public static RaidContent createImageContent(Transform _parent,string _title,string _sprite_name)
	{
		var content = RaidContent.create(_parent,0);
		content.m_Type = TYPE.IMAGE;
		content.m_TitleText = _title;
		content.m_SpriteName = _sprite_name;
		content.OnValidate ();
		return content;
	}

	public static RaidContent createCaptionContent(Transform _parent,string _title)
	{
		var content = RaidContent.create(_parent,0);
		content.m_Type = TYPE.CAPTION;
		content.m_TitleText = _title;
		content.OnValidate ();
		return content;
	}

	/// <summary>
	/// _raidRewardAddData is indexed with the same i, so it must be at least as long as
	/// _reward_data or an IndexOutOfRangeException is thrown; any extra entries are ignored.
	/// </summary>
	public static RaidContent createReward(Transform _parent,TrainingDef.RewardData[] _reward_data,RaidDef.RaidRewardAddData[] _raidRewardAddData)
	{
		var content = RaidContent.create(_parent,0);
		content.m_Type = TYPE.REWARD;

		for (int i = 0; i < _reward_data.Length; i++) 
		{
			RaidDef.RaidRewardData raidRewardData;
			raidRewardData.rewardData = _reward_data [i];
			raidRewardData.rewardAddData = _raidRewardAddData [i];
			content.m_eventData.rewardList.Add (raidRewardData);
		}

		content.OnValidate ();
		return content;
	}

	/// <summary>
	/// Copies every point-reward entry in order, then records the event id and total point that
	/// createIcons uses to mark each reward as reached.
	/// </summary>
	public static RaidContent createStackedReward(Transform _parent,TrainingDef.PointRewardData[] _point_reward_data,int _evetId,int _totalPoint )
	{
		var content = RaidContent.create(_parent,0);
		content.m_Type = TYPE.STACKEDREWARD;

		for (int i = 0; i < _point_reward_data.Length; i++) 
		{
			RaidDef.RaidPointRewardData raidPointRewardData;
			raidPointRewardData.pointRewardData = _point_reward_data [i];
			content.m_eventData.pointRewardList.Add (raidPointRewardData);
		}

		content.m_eventData.eventId = _evetId;
		content.m_eventData.totalPoint = _totalPoint;

		content.OnValidate ();
		return content;
	}

	public static RaidContent createBanner(Transform _parent,RaidDef.RaidBannerData _raidBannerData)
	{
		var content = RaidContent.create(_parent,0);
		content.m_Type = TYPE.BANNER;
		content.m_raidBannerData = _raidBannerData;
		content.OnValidate ();
		return content;
	}

	/// <summary>
	/// Used by every factory; it only forwards to setData.
	/// </summary>
	public static RaidContent create(Transform _parent, float _bg_width = 0)
	{
		var content = RaidContent.setData (_parent, _bg_width);

		return content;
	}

	/// <summary>
	/// Loads the prefab from Resources and parents it at the local origin with unit scale, so the
	/// parent's transform decides where it appears. It then renders once with whatever type the
	/// prefab was saved with.
	/// </summary>
	public static RaidContent setData(Transform _parent,float _bg_width = 0)
	{
		var content = Instantiate (Resources.Load<GameObject> ("Prefab/Raid/Dynamic/RaidContent")) as GameObject;
		content.transform.parent = _parent;
		content.transform.localPosition = Vector3.zero;
		content.transform.localScale = Vector3.one;
		RaidContent raidContent = content.GetComponent<RaidContent> ();
		raidContent.m_BgWidth = _bg_width;
		raidContent.OnValidate ();

		return raidContent;
	}

	/// <summary>
	/// First copies the title, sprite and texts into their widgets, then the switch shows the parts
	/// the current type uses and hides the others, and finally the title check places the text
	/// labels. A null m_Text or m_Text2 leaves that label's previous text in place.
	/// </summary>
	public void setContent()
	{
		m_TitleLabel.text = m_TitleText;
		m_ImageSprite.spriteName = m_SpriteName;
		if (m_Text != null)
		{
			m_TextLabel.text = m_Text;
		}
		m_TotalPointLabel.transform.localScale = Vector3.zero;
		if (m_Text2 != null)
		{
			m_TextLabel2.text = m_Text2;
		}
		m_ImageSprite.MakePixelPerfect ();
		m_TotalPointLabel.transform.localScale = Vector3.zero;

		switch(m_Type)
		{
		case TYPE.IMAGE:
			// An image without a sprite name hides the whole block by scaling it to zero.
			if (string.IsNullOrEmpty (m_SpriteName)) 
			{
				this.transform.localScale = Vector3.zero;
			} 
			else 
			{
				this.transform.localScale = Vector3.one;
			}
			m_TextLabel.transform.localScale = Vector3.zero;
			m_ImageSprite.transform.localScale = Vector3.one;
			m_ImageSprite.alpha = 1.0f;
			m_Content.transform.localScale = Vector3.one;
			m_Content.transform.localPosition = new Vector3 (0, -30.4f, 0);
			m_Grid.transform.localPosition = Vector3.zero;
			m_SGrid.transform.localPosition = Vector3.zero;

			m_TextLabel2.transform.localScale = Vector3.zero;
			m_Banner.transform.parent.transform.localScale = Vector3.zero;
			m_Banner.transform.parent.gameObject.SetActive (false);

			break;
		case TYPE.TEXT:
			// The block is hidden only when both texts are null or empty. Each label is then shown
			// or hidden on its own below, so a single non-empty text shows just that label.
			if ((string.IsNullOrEmpty (m_Text))&&(string.IsNullOrEmpty (m_Text2))) 
			{
				this.transform.localScale = Vector3.zero;
				m_TextLabel.gameObject.SetActive (false);
				m_TextLabel2.gameObject.SetActive (false);
			} 
			else 
			{
				this.transform.localScale = Vector3.one;
				m_TextLabel.gameObject.SetActive (true);
				m_TextLabel2.gameObject.SetActive (true);
			}

			m_TextLabel.transform.localScale = Vector3.one;
			m_ImageSprite.transform.localScale = Vector3.zero;
			// For non-image types the sprite is set to "_" and made fully transparent, as well as
			// scaled to zero.
			m_ImageSprite.spriteName = "_";
			m_ImageSprite.alpha = 0;
			m_Content.transform.localScale = Vector3.one;
			m_Content.transform.localPosition = new Vector3 (0, -30.4f, 0);
			m_Grid.transform.localPosition = Vector3.zero;
			m_SGrid.transform.localPosition = Vector3.zero;



			if (m_Text != null) 
			{
				if (m_Text != string.Empty) 
				{
					m_TextLabel.transform.localScale = Vector3.one;
					m_TextLabel.gameObject.SetActive (true);
				}
				else
				{
					m_TextLabel.transform.localScale = Vector3.zero;
					m_TextLabel.gameObject.SetActive (false);
				}
			} 
			else 
			{
				m_TextLabel.transform.localScale = Vector3.zero;
				m_TextLabel.gameObject.SetActive (false);
			}
			if (m_Text2 != null) 
			{
				if (m_Text2 != string.Empty) 
				{
					m_TextLabel2.transform.localScale = Vector3.one;
					m_TextLabel2.gameObject.SetActive (true);
				}
				else
				{
					m_TextLabel2.transform.localScale = Vector3.zero;
					m_TextLabel2.gameObject.SetActive (false);
				}
			}
			else 
			{
				m_TextLabel2.transform.localScale = Vector3.zero;
				m_TextLabel2.gameObject.SetActive (false);
			}

			m_Banner.transform.parent.transform.localScale = Vector3.zero;
			m_Banner.transform.parent.gameObject.SetActive (false);
			break;

		case TYPE.CAPTION:
			// A caption shows only the title, so it hides when the title is null or empty.
			if (string.IsNullOrEmpty (m_TitleText)) 
			{
				this.transform.localScale = Vector3.zero;
			} 
			else 
			{
				this.transform.localScale = Vector3.one;
			}
			m_TextLabel.transform.localScale = Vector3.zero;
			m_ImageSprite.transform.localScale = Vector3.zero;
			m_ImageSprite.spriteName = "_";
			m_ImageSprite.alpha = 0;
			m_Content.transform.localScale = Vector3.zero;
			m_Content.transform.localPosition = Vector3.zero;
			m_Grid.transform.localPosition = Vector3.zero;
			m_SGrid.transform.localPosition = Vector3.zero;
			m_TextLabel2.transform.localScale = Vector3.zero;
			m_Banner.transform.parent.transform.localScale = Vector3.zero;
			m_Banner.transform.parent.gameObject.SetActive (false);
			break;
		case TYPE.REWARD:
			this.transform.localScale = Vector3.one;
			// setReward builds icons only once per instance, so calling setContent again does not
			// duplicate them.
			this.setReward (m_eventData.rewardList);
			m_TotalPointLabel.transform.localScale = Vector3.zero;
			m_TotalPointLabel.transform.localPosition = Vector3.zero;
			m_TextLabel.transform.localScale = Vector3.zero;
			m_ImageSprite.transform.localScale = Vector3.zero;
			m_ImageSprite.spriteName = "_";
			m_ImageSprite.alpha = 0;
			m_Content.transform.localScale = Vector3.zero;
			m_Content.transform.localPosition = Vector3.zero;
			m_Grid.transform.localPosition = Vector3.zero;
			m_Grid.transform.localScale = Vector3.one;
			m_SGrid.transform.localScale = Vector3.zero;
			m_SGrid.transform.localPosition = Vector3.zero;
			m_TitleLabel.transform.localScale = Vector3.one;
			m_TitleLabel.transform.localPosition = Vector3.zero;
			m_TitleLabel.transform.localScale = Vector3.zero;
			m_TextLabel2.transform.localPosition = Vector3.zero;
			m_TextLabel2.transform.localScale = Vector3.zero;
			m_Banner.transform.parent.transform.localScale = Vector3.zero;
			m_Banner.transform.parent.gameObject.SetActive (false);
			break;
		case TYPE.STACKEDREWARD:
			this.transform.localScale = Vector3.one;
			// Point-reward items go under m_SGrid, which is the grid shown here while m_Grid is
			// scaled to zero; REWARD does the reverse.
			this.setStackedReward (m_eventData);
			m_TextLabel.transform.localScale = Vector3.zero;
			m_ImageSprite.transform.localScale = Vector3.zero;
			m_ImageSprite.spriteName = "_";
			m_ImageSprite.alpha = 0;
			m_Content.transform.localScale = Vector3.zero;
			m_Content.transform.localPosition = Vector3.zero;
			m_SGrid.transform.localPosition = Vector3.zero;
			m_SGrid.transform.localScale = Vector3.one;
			m_Grid.transform.localPosition = Vector3.zero;
			m_Grid.transform.localScale = Vector3.zero;
			m_TitleLabel.transform.localScale = Vector3.zero;
			m_TitleLabel.transform.localPosition = Vector3.zero;
			m_TextLabel2.transform.localPosition = Vector3.zero;
			m_TextLabel2.transform.localScale = Vector3.zero;
			m_Banner.transform.parent.transform.localScale = Vector3.zero;
			m_Banner.transform.parent.gameObject.SetActive (false);
			break;

		case TYPE.BANNER:
			m_TitleLabel.transform.localPosition = Vector3.zero;
			this.transform.localScale = Vector3.one;
			// The banner's parent is reactivated and rescaled before setBanner, because every
			// other type turns it off.
			m_Banner.transform.parent.gameObject.SetActive (true);
			m_Banner.transform.parent.transform.localScale = Vector3.one;
			m_Banner.transform.localScale = Vector3.one;
			// setBanner adds a new banner instance each time it is called.
			this.setBanner (m_raidBannerData);
			m_TotalPointLabel.transform.localScale = Vector3.zero;
			m_TotalPointLabel.transform.localPosition = Vector3.zero;
			m_TextLabel.transform.localScale = Vector3.zero;
			m_ImageSprite.transform.localScale = Vector3.zero;
			m_ImageSprite.spriteName = "_";
			m_ImageSprite.alpha = 0;
			m_Content.transform.localScale = Vector3.zero;
			m_Content.transform.localPosition = Vector3.zero;
			m_SGrid.transform.localPosition = Vector3.zero;
			m_SGrid.transform.localScale = Vector3.one;
			m_Grid.transform.localPosition = Vector3.zero;
			m_Grid.transform.localScale = Vector3.zero;
			m_TitleLabel.transform.localScale = Vector3.zero;
			m_TitleLabel.transform.localPosition = Vector3.zero;
			m_TextLabel2.transform.localPosition = Vector3.zero;
			m_TextLabel2.transform.localScale = Vector3.zero;
			break;

		}

		// With a title, the text labels sit at y -30 below it; without one, they move up to y 78.
		// Both TextBG anchors get (int)(margin - m_BgWidth), so a left margin of 20 and a width of
		// 5 give 15. Each label must have a TextBG child, or FindChild returns null and the chain
		// throws.
		if (!string.IsNullOrEmpty(m_TitleText))
		{
			m_TitleLabel.gameObject.SetActive (true);
			m_TextLabel.transform.localPosition = new Vector3 (m_BgWidth, -30, 0);
			m_TextLabel2.transform.localPosition = new Vector3 (-m_BgWidth, -30, 0);
			m_TextLabel.transform.FindChild ("TextBG").GetComponent<UIWidget> ().leftAnchor.absolute = (int)(m_BgLeftMergin - m_BgWidth);
			m_TextLabel.transform.FindChild ("TextBG").GetComponent<UIWidget> ().rightAnchor.absolute = (int)(m_BgRightMergin - m_BgWidth);
			m_TextLabel2.transform.FindChild ("TextBG").GetComponent<UIWidget> ().leftAnchor.absolute = (int)(m_BgLeftMergin - m_BgWidth);
			m_TextLabel2.transform.FindChild ("TextBG").GetComponent<UIWidget> ().rightAnchor.absolute = (int)(m_BgRightMergin - m_BgWidth);
		} 
		else 
		{
			m_TitleLabel.gameObject.SetActive (false);
			m_TextLabel.transform.localPosition = new Vector3 (m_BgWidth, 78, 0);
			m_TextLabel2.transform.localPosition = new Vector3 (-m_BgWidth, 78, 0);
			m_TextLabel.transform.FindChild ("TextBG").GetComponent<UIWidget> ().leftAnchor.absolute = (int)(m_BgLeftMergin - m_BgWidth);
			m_TextLabel.transform.FindChild ("TextBG").GetComponent<UIWidget> ().rightAnchor.absolute = (int)(m_BgRightMergin - m_BgWidth);
			m_TextLabel2.transform.FindChild ("TextBG").GetComponent<UIWidget> ().leftAnchor.absolute = (int)(m_BgLeftMergin - m_BgWidth);
			m_TextLabel2.transform.FindChild ("TextBG").GetComponent<UIWidget> ().rightAnchor.absolute = (int)(m_BgRightMergin - m_BgWidth);
		}
	}

	/// <summary>
	/// Only forwards to createIcons.
	/// </summary>
	public void setStackedReward(RaidRewardData _eventData)
	{
		createIcons (_eventData);
	}


	/// <summary>
	/// Rebuilds the point-reward items under m_SGrid. A different event id destroys all existing
	/// items first, while the same id with items already present returns at once, so the list is
	/// built once per event. An item is marked as reached when totalPoint is at least its
	/// needPoint: with totalPoint 120, needs of 100 and 150 give true and false.
	/// </summary>
	private void createIcons(RaidRewardData _eventData)
	{
		if (this.m_eventId != _eventData.eventId)
		{
			foreach (RaidPointRewardItem it in this.pointRewardItemList.Values)
			{
				// Unparenting takes the item out of the grid immediately. Destroy only removes it
				// at the end of the frame, so without this the Reposition below would still lay it
				// out.
				it.transform.parent = null;
				GameObject.Destroy(it.gameObject);
			}
			this.pointRewardItemList.Clear();
		}
		else if (this.pointRewardItemList.Count != 0)
		{
			return;
		}
		if (_eventData != null)
		{
			this.m_eventId = _eventData.eventId;
			this.m_totalPoint = _eventData.totalPoint;
			int num = 0;
			using (List<RaidDef.RaidPointRewardData>.Enumerator enumerator = _eventData.pointRewardList.GetEnumerator ())
			{
				while (enumerator.MoveNext ()) {
					RaidDef.RaidPointRewardData current = enumerator.Current;
					bool is_get_reward = _eventData.totalPoint >= current.pointRewardData.needPoint ? true : false;
					RaidPointRewardItem raidPointRewardItem = RaidPointRewardItem.create (m_SGrid.transform, Vector3.zero, current.pointRewardData, is_get_reward, string.Empty);
					this.pointRewardItemList.Add (num, raidPointRewardItem);
					num++;
				}
			}
			// Lays out the grid once, after all new items are added.
			m_SGrid.Reposition();
			this.updateView ();
		}
	}

	/// <summary>
	/// Creates a banner under m_Banner and fills it from the banner data and its id. Dragging is
	/// turned off on the new banner.
	/// </summary>
	public void setBanner(RaidDef.RaidBannerData _raidBannerData)
	{
		RaidBanner banner = RaidBanner.createInstance(m_Banner.transform);
		banner.setData (_raidBannerData.id, _raidBannerData, null, null);
		banner.setDragEnable (false);
	}

	public void updateView()
	{

	}

	/// <summary>
	/// Creates one RaidRewardIcon per entry under m_Grid, passing each entry's reward data and
	/// item_content, then lays out the grid. A grid that already has children is left untouched.
	/// </summary>
	public void setReward(List<RaidDef.RaidRewardData> _rewardList)
	{
		if (m_Grid.transform.childCount != 0) {
			return;
		}
		foreach (var data in _rewardList) {
			var icon = RaidRewardIcon.createInstance (m_Grid.transform);
			icon.setData (data.rewardData, data.rewardAddData.item_content);
		}
		m_Grid.Reposition ();

		StartCoroutine (DelayMethod (1, () => 
		{
			
		}));
	}

	/// <summary>
	/// Unity also calls OnValidate when the component's values change in the Inspector, so edits
	/// there re-render the block; the factories call it directly after setting fields.
	/// </summary>
	public void OnValidate()
	{
		this.setContent ();
	}

	/// <summary>
	/// Waits the given number of frames by yielding null once per frame, then runs the action; with
	/// 0 it runs on the coroutine's first step.
	/// </summary>
	IEnumerator DelayMethod(int _delayFrameCount,Action _action)
	{
		int i;
		for (i = 0; i < _delayFrameCount; i++) 
		{
			yield return null;
		}
		_action ();
	}
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }


}
