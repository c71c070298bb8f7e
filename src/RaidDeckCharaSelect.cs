/*
 * Fills a character-pick window with the characters of one saved memory entry and keeps a single
 * highlighted selection. setData builds an icon for each of the six stored ids that resolves to
 * owned character data. It greys out characters already placed in another frame of
 * m_RaidBattleWindow and preselects the first free one. tapCharaIcon then moves the highlight
 * between icons.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaidDeckCharaSelect : TweenWindow
{

	public UIGrid m_Grid;

	public UIScrollView m_ScrollView;

	public CharacterIcon m_SelectIcon;

	public RaidBattleWindow m_RaidBattleWindow;

	public ConfirmationWindow m_ConfirmationWindow;

	public UIButton m_OkButton;

	public UILabel m_oklabel;

	public UILabel m_NonSetCharacter;

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// Resets the grid and the OK button first; with null data it returns at that point, leaving an
	/// empty grid and an enabled OK button.
	/// </summary>
	public void setData(MemoryData _data,RaidDeckMemoryFrame _frame)
	{
		m_SelectIcon = null;

		NGUITools.DestroyChildren(m_Grid.transform);

		this.m_OkButton.isEnabled = true;
		float alpha = 1f;
		this.m_oklabel.color = new Color(1f,1f,1f,alpha);
		if (_data == null){
			return;
		}
		List<int> list = new List<int>();
		list.Add(_data.setCharaId1);
		list.Add(_data.setCharaId2);
		list.Add(_data.setCharaId3);
		list.Add(_data.setCharaId4);
		list.Add(_data.setCharaId5);
		list.Add(_data.setCharaId6);

		int count = 0;
		foreach (int num in list)
		{
			CharaData charaData = this.findCharaData(num);
			if ( charaData != null)
			{
				CharacterIcon characterIcon = CharacterIcon.createCharacterIcon(this.m_Grid.transform);
				characterIcon.changeCharaInfo(charaData);
				characterIcon.charaSpriteEffect.color = Color.yellow;
				characterIcon.setTeamSprite.gameObject.SetActive(false);
				UIButton component = characterIcon.GetComponent<UIButton>();

				if(component != null)
				{
					EventDelegate.Add(component.onClick, new EventDelegate.Callback(this.tapCharaIcon));
				}

				// A frame other than _frame that holds the same masterCharaId marks this character
				// as taken. _frame itself is skipped so its current character stays pickable.
				// Example: another frame holds A and the data lists A and B, so A is greyed and B
				// is preselected.
				int bSet = 0;
				foreach(RaidDeckMemoryFrame it in m_RaidBattleWindow.m_Frames)
				{
					if (_frame == it)
					{
						// skip
					}
					else if (it.m_CharaData != null)
					{
						if (it.m_CharaData.masterCharaId == charaData.masterCharaId)
						{
							bSet = 1;
						}
					}
				}

				if (bSet == 1)
				{
					characterIcon.setGraySprite(true);
					characterIcon.setTeamSprite.gameObject.SetActive(true);
				}
				else if (m_SelectIcon == null)
				{
					this.m_SelectIcon = characterIcon;
					this.m_SelectIcon.frameEffectEnable(true,"chara_icon_light");
					count = 1;
				}

			}
		}

		// count stays 0 when no free character was found, so OK is disabled and its label greyed.
		if (count == 0)
		{
			this.m_OkButton.isEnabled = false;
			this.m_oklabel.color = new Color(0.5f,0.5f,0.5f,1.0f);
		}

		// With more than four icons the list is pinned top-left for scrolling; otherwise it is
		// centred.
		if (this.m_Grid.transform.childCount > 4)
		{
			this.m_ScrollView.contentPivot = UIWidget.Pivot.TopLeft;
		}
		else
		{
			this.m_ScrollView.contentPivot = UIWidget.Pivot.Center;
		}

		m_NonSetCharacter.text = ServerDefine.Instance.getString("raid_def/raid_no_set_character");
		m_Grid.Reposition();
		m_ScrollView.ResetPosition();
	}

	/// <summary>
	/// Linear search over AppMgr.charaDataList by masterCharaId. Returns the first match, or null
	/// so setData skips that id.
	/// </summary>
	private CharaData findCharaData(int _masterCharaId)
	{
		using (Dictionary<int, CharaData>.ValueCollection.Enumerator enumerator = AppMgr.charaDataList.Values.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				CharaData current = enumerator.Current;
				if (current.masterCharaId == _masterCharaId)
				{
					return current;
				}
			}
		}
		return null;
	}

	public void tapCharaIcon()
	{
		// UIButton.current is the button raising the click; clicks from objects without a
		// CharacterIcon are ignored.
		CharacterIcon component = UIButton.current.GetComponent<CharacterIcon>();
		if (component == null)
		{
			return;
		}
		if (this.m_SelectIcon != null)
		{
			this.m_SelectIcon.frameEffectEnable( false,"chara_icon_light" );
		}
		component.frameEffectEnable( true,"chara_icon_light" );
		this.m_SelectIcon = component;
	}

}
