/*
 * A window that lists the player's memories matching a slot's action types, lets the player pick
 * one for a RaidDeckMemoryFrame and sorts the list. SetData records the target frame, rebuilds one
 * icon per matching memory, picks a sort from the frame's position and opens the window. A tap
 * opens a confirmation window and then the character selection, whose OK button writes the choice
 * into the frame, closes both windows and returns to the top scene. Sort reapplies the displayed
 * values and the grid comparator, and it runs both from SetData and from the sort popup.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class RaidDeckMemorySelect : TweenWindow {

	public UIScrollView m_ScrollView;
	public UIGrid m_MemoryGrid;
	public List<MemoryIcon> m_IconList;
	public ConfirmationWindow m_MemorySetConfWindow;
	public RaidDeckCharaSelect m_CharaSelect;
	public UILabel m_SortBtnLabel;

	// 現在選択中のメモリーアイコン
	private MemoryIcon m_CurrentIcon;
	public MemoryIcon m_selectMemoryIcon {
		get {
			return m_CurrentIcon;
		}
	}

	/// <summary>
	/// Target slot; createMemoryIcon and the tap handlers read it, so SetData must set it before
	/// building icons.
	/// </summary>
	private RaidDeckMemoryFrame m_Frame;
	public RaidBattleWindow m_RaidBattleWindow;

	// ソートウィンドウ
	private PopUpSort m_PopupSort;

	// ソートタイプ
	public SortDef.SortType m_SortType;
	public UILabel m_ChangeLabel;

	// 他コンポーネント
	[SerializeField] private RaidMgr m_raidMgr;

	public void SetData(List<BattleDef.ActionType> _types, RaidDeckMemoryFrame _frame) {

		// フレームのセット
		m_Frame = _frame;

		// 既存のデータを消しておく
		foreach (MemoryIcon item in m_IconList) {
			// DestroyImmediate removes the old icons at once, so the Reposition that follows sees
			// only the new set.
			GameObject.DestroyImmediate(item.gameObject);
		}
		m_IconList.Clear ();

		// 現在所持しているメモリーからアイコンを作成する
		int count = 0;
		// Only memories whose skill action type is in _types are listed; count numbers them to
		// give each icon a distinct object name.
		foreach (MemoryData memoryData in AppMgr.memoryDataList.Values) {
			if (_types.Contains (memoryData.skillData.actionType)) {
				createMemoryIcon (memoryData, count++);
			}
		}
		string mess = ServerDefine.Instance.getString ("raid_def/memory_select_label");
		// ラベルを変更しソートを適用する
		switch (_frame.m_Type) {
		// Each position sets the label and a matching sort; any other frame type keeps the current
		// label and sort.
		case RaidDeckMemoryFrame.POSTYPE.BLOCK:
			m_ChangeLabel.text = string.Format (mess, "ブロック");
			m_SortType = SortDef.SortType.BLOCK;
			Sort ();
			break;
		case RaidDeckMemoryFrame.POSTYPE.RECEIVE:
			m_ChangeLabel.text = string.Format (mess, "レシーブ");
			m_SortType = SortDef.SortType.RECEIVE;
			Sort ();
			break;
		case RaidDeckMemoryFrame.POSTYPE.SERVE:
			m_ChangeLabel.text = string.Format (mess, "サーブ");
			m_SortType = SortDef.SortType.SERVE;
			Sort ();
			break;
		case RaidDeckMemoryFrame.POSTYPE.SPIKE:
			m_ChangeLabel.text = string.Format (mess, "スパイク");
			m_SortType = SortDef.SortType.SPIKE;
			Sort ();
			break;
		case RaidDeckMemoryFrame.POSTYPE.TOSS:
			m_ChangeLabel.text = string.Format (mess, "トス");
			m_SortType = SortDef.SortType.TOSS;
			Sort ();
			break;
		}

		m_MemoryGrid.Reposition ();
		m_ScrollView.ResetPosition ();

		// 開く
		this.Show (null);
	}

	/// <summary>
	/// The icon is parented to the grid and added to m_IconList so that SetData and Sort can reach
	/// it later.
	/// </summary>
	public void createMemoryIcon(MemoryData _memoryData, int _count) {

		MemoryIcon memoryIcon = MemoryIcon.createInstance (m_MemoryGrid.transform, Vector3.zero, Vector3.one, 
			_memoryData,MemoryIconDef.FrameType.CROSS, null);

		UIButton button = memoryIcon.GetComponent<UIButton> ();
		EventDelegate.Add (button.onClick, onMemoryIconTap);

		memoryIcon.dragScrollView.enabled = true;
		memoryIcon.updateAdditionView ();
		memoryIcon.name = memoryIcon.name + _count;

		// 長押しで画面を開く処理を追加
		memoryIcon.longTapButton.onLongTap = new EventDelegate (() => {
			// 長押し処理
			m_CurrentIcon = memoryIcon;
			// While m_detailOpen is set, onMemoryIconTap ignores taps on this icon.
			m_CurrentIcon.m_detailOpen = true;
			RaidMgr.createFullScreenPanel(m_CurrentIcon.memoryData,true);
		});

		// 装備中の場合
		if (m_Frame.m_MemoryData != null && _memoryData.userMemoryID == m_Frame.m_MemoryData.userMemoryID) {
			// 装備中でも装備中にしたくないので
		} else {
			// 既に装備中の場合
			int count = 0;
			foreach (RaidDeckMemoryFrame frame in m_RaidBattleWindow.m_Frames) {
				if (frame.m_MemoryData != null && _memoryData != null && frame.m_MemoryData.userMemoryID == _memoryData.userMemoryID) {
					count = 1;
				}
			}
			if (count == 1) {
				memoryIcon.setEquipIconColor (true);
				memoryIcon.GetComponent<BoxCollider> ().enabled = false;
			}
		}

		memoryIcon.startTextureUpdateLoad ();
		m_IconList.Add (memoryIcon);
	}

	// メモリーアイコンタッチ時
	public void onMemoryIconTap() {

		// UIButton.current is the button that raised this click, so the tapped icon becomes the
		// current selection.
		m_CurrentIcon = UIButton.current.GetComponent<MemoryIcon> ();

		// 長押し中は反応しない
		if (m_CurrentIcon != null && m_CurrentIcon.m_detailOpen) {
			return;
		}

		// 確認ウィンドウを開く
		m_MemorySetConfWindow.openWindow();
		MemoryData memoryData1 = null;
		MemoryData memoryData2 = null;
		// memoryData1 is the slot's present memory and memoryData2 the tapped one, shown together
		// for comparison; either may be null.
		memoryData1 = m_Frame.m_MemoryData!=null?m_Frame.m_MemoryData:null;
		memoryData2 = m_CurrentIcon!=null?m_CurrentIcon.memoryData:null;
		m_MemorySetConfWindow.setMemoryInfo (memoryData1, memoryData2);

		// キャラの装備状況を確認する
		m_CharaSelect.setData (memoryData2, m_Frame);

		// The handlers are cleared on every tap so that OK runs only the closure for the latest
		// choice and does not stack earlier ones.
		m_MemorySetConfWindow.OKbutton.onClick.Clear();
		m_CharaSelect.m_OkButton.onClick.Clear ();
		// キャラ選択へ飛ぶ（Deckでは装備状況のみを確認する）
		if (memoryData2 != null) {
			EventDelegate.Add (m_MemorySetConfWindow.OKbutton.onClick, () => {
				m_MemorySetConfWindow.backWindow ();
				m_CharaSelect.Show (null);
			});
			EventDelegate.Add (m_CharaSelect.m_OkButton.onClick, () => {
				// フレームにメモリーをセットする
				m_Frame.setMemory (m_CurrentIcon, m_CharaSelect.m_SelectIcon);
				m_CharaSelect.Hide (null);
				Hide (null);

				m_raidMgr.backTopScene ();
			});

		} else {
			// そのままセットして戻る処理
			EventDelegate.Add (m_MemorySetConfWindow.OKbutton.onClick, () => {

				// フレームにメモリーをセットする
				m_Frame.setMemory (m_CurrentIcon, m_CharaSelect.m_SelectIcon);

				m_MemorySetConfWindow.backWindow ();
				m_CharaSelect.Hide (null);
				Hide (null);

			});
		}
	}

	public void onSortBtn() {
		// The popup is built once and reused on later presses.
		if (m_PopupSort == null) {
			Dictionary<SortDef.SortType, string> dict = new Dictionary<SortDef.SortType, string> ();
			// メモリーで学校でソートは無い
			for (SortDef.SortType sortType = SortDef.SortType.TOTAL; (int)sortType < 18; sortType++) {
				SortDef.SortType sortTypeTmp = sortType;
				switch (sortTypeTmp) {
				case SortDef.SortType.SCHOOL:
					continue;
				default:
					dict.Add (sortType, SortDef.SORT_NAME [(int)sortType]);
					break;
				}
			}
			m_PopupSort = PopUpSort.createInstance (UIRoot.list [0].transform, SortDef.SORT_NAME [0], 
				SortDef.SortType.TOTAL, 17);
			m_PopupSort.setInfo (dict, decisionSortBtn, null);
		}
		m_PopupSort.openPopup ();
	}

	// ソートが決定した時
	public void decisionSortBtn() {
		m_SortType = PopUpSort.nowSortType;
		Sort ();
	}

	public void Sort() {
		// 自分のポジション
		RaidDeckMemoryFrame.POSTYPE? pos = null;
		switch (m_SortType) {
		case SortDef.SortType.RECEIVE:
			pos = RaidDeckMemoryFrame.POSTYPE.RECEIVE;
			break;
		case SortDef.SortType.TOSS:
			pos = RaidDeckMemoryFrame.POSTYPE.TOSS;
			break;
		case SortDef.SortType.SPIKE:
			pos = RaidDeckMemoryFrame.POSTYPE.SPIKE;
			break;
		case SortDef.SortType.SERVE:
			pos = RaidDeckMemoryFrame.POSTYPE.SERVE;
			break;
		case SortDef.SortType.BLOCK:
			pos = RaidDeckMemoryFrame.POSTYPE.BLOCK;
			break;
		}

		// ソートタイプで変更する
		foreach (MemoryIcon item in m_IconList) {

			float rate=1.0f;
			if (item.memoryData.specialEffectRateList.ContainsKey(AppMgr.nowSelectedEventId)) {
				rate =item.memoryData.specialEffectRateList[AppMgr.nowSelectedEventId];
			}
			item.changeViewStatus (m_SortType,(pos==m_Frame.m_Type)?rate:1.0f);
		}

		// Sort types not listed here keep the grid's previous comparator.
		switch (m_SortType) {
		case SortDef.SortType.TOTAL:
			m_MemoryGrid.onCustomSort = CharacterMemorySelect.CompareByTotal;
			break;
		case SortDef.SortType.LV:
			m_MemoryGrid.onCustomSort = CharacterMemorySelect.CompareByLevel;
			break;
		case SortDef.SortType.RARITY:
			m_MemoryGrid.onCustomSort = CharacterMemorySelect.CompareByRarity;
			break;
		case SortDef.SortType.GET:
			m_MemoryGrid.onCustomSort = CharacterMemorySelect.CompareByGet;
			break;
		case SortDef.SortType.FAVORITE:
			m_MemoryGrid.onCustomSort = CharacterMemorySelect.CompareByFavorite;
			break;
		case SortDef.SortType.SERVE:
			m_MemoryGrid.onCustomSort = CharacterMemorySelect.CompareByServe;
			break;
		case SortDef.SortType.RECEIVE:
			m_MemoryGrid.onCustomSort = CharacterMemorySelect.CompareByReceive;
			break;
		case SortDef.SortType.TOSS:
			m_MemoryGrid.onCustomSort = CharacterMemorySelect.CompareByToss;
			break;
		case SortDef.SortType.SPIKE:
			m_MemoryGrid.onCustomSort = CharacterMemorySelect.CompareBySpike;
			break;
		case SortDef.SortType.BLOCK:
			m_MemoryGrid.onCustomSort = CharacterMemorySelect.CompareByBlock;
			break;
		case SortDef.SortType.POW:
			m_MemoryGrid.onCustomSort = CharacterMemorySelect.CompareByPower;
			break;
		case SortDef.SortType.SPD:
			m_MemoryGrid.onCustomSort = CharacterMemorySelect.CompareBySpeed;
			break;
		case SortDef.SortType.TEC:
			m_MemoryGrid.onCustomSort = CharacterMemorySelect.CompareByTechnique;
			break;
		case SortDef.SortType.BRN:
			m_MemoryGrid.onCustomSort = CharacterMemorySelect.CompareByBrain;
			break;
		case SortDef.SortType.STM:
			m_MemoryGrid.onCustomSort = CharacterMemorySelect.CompareByStamina;
			break;
		case SortDef.SortType.JMP:
			m_MemoryGrid.onCustomSort = CharacterMemorySelect.CompareByJump;
			break;
		case SortDef.SortType.ID:
			m_MemoryGrid.onCustomSort = CharacterMemorySelect.CompareByCharaId;
			break;
		default:
			break;
		}
		// リポジション
		m_MemoryGrid.Reposition();

		// ソート表示
		m_SortBtnLabel.text = string.Format (SortDef.CHANGE_VIEW_TEXT, SortDef.SORT_NAME [(int)m_SortType]);
	}
}
