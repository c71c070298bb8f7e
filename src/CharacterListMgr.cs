/*
 * Runs the member list scene. Start creates one CharacterIcon for each entry in
 * AppMgr.charaDataList under listGrid, keyed in iconList by a three-digit master ID that is also
 * the icon's GameObject name. Ordering uses the static sortType, which the static comparator
 * sortFunction reads; the grid calls it through onCustomSort whenever Reposition runs. Tapping an
 * icon stores the character's user ID and changes scene. When the present box closes,
 * updateCharacterList adds icons for characters that have newly appeared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// キャラクターリストマネージャー.
/// </summary>
public class CharacterListMgr : SceneMgr {

	/** リストグリッド */
	public UIGrid		listGrid;
	/** ソートボタンテキスト */
	public UILabel		sortBtnLabel;
	/** キャラアイコン用イベント */
	EventDelegate eventIconTap;
	/** 表示設定ポップアップ */
	private PopUpSort popupSort = null;
	/** ソート種別 */
	static private SortDef.SortType sortType = SortDef.SortType.SCHOOL;
	/** アイコンリスト */
	private Dictionary<string,CharacterIcon> iconList = new Dictionary<string, CharacterIcon>();


	// シーンマネージャーから呼ばれる.
	protected override IEnumerator exeFadeInEnd()
	{		
		// Waits for the base fade-in to finish, then one more frame.
		yield return StartCoroutine(base.exeFadeInEnd());
		yield return 0;
	}

	/** リソース読み込み. */
	protected override void Start ()
	{
		base.Start();

		// 円ローディングを回しておく
		openCircleLoading(0.502f);
		// ヘッダーの設定
		header.setBackKey(tapReturnButton, "メンバー一覧");

		// ジェネレート
		eventIconTap = new EventDelegate(tapCharacterIcon);
		foreach(KeyValuePair<int,CharaData> item in AppMgr.charaDataList)
		{
			// Icons are list buttons only: long tap is off, the collider is on, and every icon
			// shares one click delegate.
			CharacterIcon	icon = Instantiate(Resources.Load<CharacterIcon>("Prefab/TeamOrganize/CharacterIcon")) as CharacterIcon;
			icon.gameObject.transform.GetComponent<UIButtonLongTap>().enabled = false;
			icon.gameObject.transform.GetComponent<BoxCollider>().enabled = true;
			icon.gameObject.transform.GetComponent<UIButton>().onClick.Add (eventIconTap);
			// The master ID is padded to three digits, so 12 gives "012". Dictionary.Add throws if
			// two entries share a master ID.
			string	timeName = item.Value.masterCharaId.ToString ("000");
			icon.changeCharaInfo( item.Value);
			icon.updateView();
			icon.gameObject.name = timeName;
			icon.gameObject.transform.parent = listGrid.gameObject.transform;
			icon.gameObject.transform.localScale = Vector3.one;
			iconList.Add (timeName, icon);
		}


		// ソート処理
		sortType = SortDef.SortType.SCHOOL;
		sortBtnLabel.text = string.Format(SortDef.CHANGE_VIEW_TEXT, SortDef.SORT_NAME[((int)sortType)]);
		// The comparator is static and reads the static sortType, so changing sortType and calling
		// Reposition reorders the grid.
		listGrid.onCustomSort = sortFunction;
		listGrid.Reposition();
	
		// ソート後のリストを反映させる
		sortCharacterList();

		//ヘッダーのプレゼントボタンを押したとき
		EventDelegate.Set (header.presentBtn.onClick, new EventDelegate.Callback(pushPresentBoxBtn));
		//プレゼントが無い時にポップアップが閉じた時
		header.presentBox.NoPresentPopUpCloseEvent = presentNoPopupCloseEvent;

		//円ローディングを消す
		hideCircleLoading();
		isNextLoading = false;
	}

	/** キャラリストのソート方法を変更するポップアップを開く */
	public void tapSortButton()
	{
		// 特殊ソート情報を据え置きに設計するのであれば
		// 一度変更したら状態を保存しておき次回から引き継がれます。
		if( popupSort == null)
		{
			// Options run from TOTAL up to MAX minus one, leaving out the four cases below.
			Dictionary<SortDef.SortType,string> pulldownList = new Dictionary<SortDef.SortType, string>();
			// ソート項目を取得する
			for(SortDef.SortType loop = SortDef.SortType.TOTAL; loop < SortDef.SortType.MAX; loop++)
			{
				switch (loop)
				{
				case SortDef.SortType.RARITY:
				case SortDef.SortType.GET:
				case SortDef.SortType.FAVORITE:
				case SortDef.SortType.ID:
					//		iconに登録していないので使用不可能。
					break;
				default:
					pulldownList.Add( loop, SortDef.SORT_NAME[(int)loop]);
					break;
				}
			}

			// Created on the first tap and reused afterwards, so later taps only reopen it.
			popupSort = PopUpSort.createInstance( objNGUIRoot.transform, SortDef.SORT_NAME[((int)SortDef.SortType.TOTAL)],SortDef.SortType.SCHOOL, ((int)SortDef.SortType.MAX)-1);
			popupSort.setInfo( pulldownList,DecisionSortBtn,null);
		}
		popupSort.openPopup();
	}

	/** ソート画面で決定を押したときのイベント */
	private void DecisionSortBtn()
	{
		// The chosen type is read from PopUpSort's static field, not passed in.
		sortType = PopUpSort.nowSortType;
		// ソート後のリストを反映させる
		sortCharacterList();
	}
		
	/** キャラリストを指定のソートをかける */
	private void sortCharacterList()
	{
		foreach(KeyValuePair<string , CharacterIcon> item in iconList)
		{
			// Each icon switches its displayed stat before the grid reorders.
			item.Value.changeViewStatus(sortType);
		}
		listGrid.Reposition();
		sortBtnLabel.text = string.Format(SortDef.CHANGE_VIEW_TEXT, SortDef.SORT_NAME[((int)sortType)]);
	}

	/** キャラクターアイコンを選択した */
	private void tapCharacterIcon()
	{
		CharacterIcon	prefab = null;
		// Tapped buttons are named by the three-digit key, so the name finds the icon directly.
		if (iconList.TryGetValue(UIButton.current.name,out prefab))
		{
			// 選択した情報を保持
			AppMgr.charaDetailID = prefab.charaData.userCharaId;

			// 詳細画面へ
			changeScene(SurfDef.Scene.SCENE_CHARACTER_DETAIL);
		}
		else
		{
			AppMgr.DebugLog(SurfDef.DebugLogType.ERROR,"tap icon name is unknown");
		}
	}

	/** 「戻る」ボタンを押したとき. */
	private void tapReturnButton()
	{
		// While the present box is open, back closes it and refreshes the list instead of leaving
		// the scene.
		if (header.presentBox.gameObject.activeSelf)
		{
			updateCharacterList();
			header.startBackKey ("メンバー一覧");
			header.hideExplanatory ();
		} 
		else
		{
			changeScene(SurfDef.Scene.SCENE_HOME);
		}
	}

	///<summary>androidの戻るキーが押された時の処理</summary>
	public override void tapBackKeyMgr(){
		// Same branching as tapReturnButton for the hardware back key.
		if (header.presentBox.gameObject.activeSelf) {
				updateCharacterList ();
				header.startBackKey ("メンバー一覧");
				header.hideExplanatory ();
		} else {
				changeScene (SurfDef.Scene.SCENE_HOME);
		}
	}

	/** ソート順を判定する */
	private static int sortFunction(Transform _a, Transform _b) 
	{
		var iconA = _a.gameObject.GetComponent<CharacterIcon>();
		var iconB = _b.gameObject.GetComponent<CharacterIcon>();

		// Types without a case, such as ID and RARITY, return 0, so the grid treats those icons as
		// equal.
		switch (sortType)
		{
		case SortDef.SortType.TOTAL:
			return sortTotal(iconA, iconB);
		case SortDef.SortType.SCHOOL:
			return sortSchool(iconA, iconB);
		case SortDef.SortType.LV:
			return sortLevel(iconA, iconB);
		case SortDef.SortType.SERVE:
			return sortServe(iconA, iconB);
		case SortDef.SortType.RECEIVE:
			return sortReceive(iconA, iconB);
		case SortDef.SortType.TOSS:
			return sortToss(iconA, iconB);
		case SortDef.SortType.SPIKE:
			return sortSpike(iconA, iconB);
		case SortDef.SortType.BLOCK:
			return sortBlock(iconA, iconB);
		case SortDef.SortType.POW:
			return sortPow(iconA, iconB);
		case SortDef.SortType.SPD:
			return sortSpd(iconA, iconB);
		case SortDef.SortType.TEC:
			return sortTechnique(iconA, iconB);
		case SortDef.SortType.BRN:
			return sortBrain(iconA, iconB);
		case SortDef.SortType.STM:
			return sortStamina(iconA, iconB);
		case SortDef.SortType.JMP:
			return sortJump(iconA, iconB);
		default:
			return 0;
		}
	}

	/** キャラクターIDのソート */
	private static int sortCharacterID(CharacterIcon _iconA, CharacterIcon _iconB) 
	{
		// Ascending master ID; every other comparator falls back to it, so the order is total.
		if (_iconA.charaData.masterCharaId > _iconB.charaData.masterCharaId) 
		{
			return 1;
		}

		if (_iconA.charaData.masterCharaId < _iconB.charaData.masterCharaId) 
		{
			return -1;
		}
		return 0;
	}
	
	/** 総合のソート */
	private static int sortTotal(CharacterIcon _iconA, CharacterIcon _iconB) 
	{
		// Descending order: a=100 and b=200 returns 1, so b is placed before a.
		if (_iconA.charaData.totalStatus.totalPower < _iconB.charaData.totalStatus.totalPower)
		{
			return 1;
		}
		else if (_iconA.charaData.totalStatus.totalPower > _iconB.charaData.totalStatus.totalPower)
		{
			return -1;
		}

		// 同等であればキャラクターIDを伴って返す
		return sortCharacterID(_iconA, _iconB); 
	}
	
	/** 学校のソート */
	private static int sortSchool(CharacterIcon _iconA, CharacterIcon _iconB) 
	{
		// School is the only key sorted ascending.
		if (_iconA.charaData.schoolType > _iconB.charaData.schoolType)
		{
			return 1;
		}
		else if (_iconA.charaData.schoolType < _iconB.charaData.schoolType)
		{
			return -1;
		}
		// 同等であればキャラクターIDを伴って返す
		return sortCharacterID(_iconA, _iconB); 
	}
	
	/** Lvのソート */
	private static int sortLevel(CharacterIcon _iconA, CharacterIcon _iconB) 
	{
		if (_iconA.charaData.totalStatus.lv < _iconB.charaData.totalStatus.lv)
		{
			return 1;
		}
		else if (_iconA.charaData.totalStatus.lv > _iconB.charaData.totalStatus.lv)
		{
			return -1;
		}
		// 同等であればキャラクターIDを伴って返す
		return sortCharacterID(_iconA, _iconB); 
	}
	
	/** サーブのソート */
	private static int sortServe(CharacterIcon _iconA, CharacterIcon _iconB) 
	{
		// The status getter is called up to four times per comparison.
		if (_iconA.charaData.totalStatus.getServeStatus() < _iconB.charaData.totalStatus.getServeStatus())
		{
			return 1;
		}
		else if (_iconA.charaData.totalStatus.getServeStatus() > _iconB.charaData.totalStatus.getServeStatus())
		{
			return -1;
		}
		// 同等であればキャラクターIDを伴って返す
		return sortCharacterID(_iconA, _iconB); 
	}
	
	/** レシーブのソート */
	private static int sortReceive(CharacterIcon _iconA, CharacterIcon _iconB) 
	{
		if (_iconA.charaData.totalStatus.getReceiveStatus() < _iconB.charaData.totalStatus.getReceiveStatus())
		{
			return 1;
		}
		else if (_iconA.charaData.totalStatus.getReceiveStatus() > _iconB.charaData.totalStatus.getReceiveStatus())
		{
			return -1;
		}
		// 同等であればキャラクターIDを伴って返す
		return sortCharacterID(_iconA, _iconB); 
	}
	
	/** トスのソート */
	private static int sortToss(CharacterIcon _iconA, CharacterIcon _iconB) 
	{
		if (_iconA.charaData.totalStatus.getTossStatus() < _iconB.charaData.totalStatus.getTossStatus())
		{
			return 1;
		}
		else if (_iconA.charaData.totalStatus.getTossStatus() > _iconB.charaData.totalStatus.getTossStatus())
		{
			return -1;
		}
		// 同等であればキャラクターIDを伴って返す
		return sortCharacterID(_iconA, _iconB); 
	}
	
	/** スパイクのソート */
	private static int sortSpike(CharacterIcon _iconA, CharacterIcon _iconB) 
	{
		if (_iconA.charaData.totalStatus.getSpikeStatus() < _iconB.charaData.totalStatus.getSpikeStatus())
		{
			return 1;
		}
		else if (_iconA.charaData.totalStatus.getSpikeStatus() > _iconB.charaData.totalStatus.getSpikeStatus())
		{
			return -1;
		}
		// 同等であればキャラクターIDを伴って返す
		return sortCharacterID(_iconA, _iconB); 
	}
	
	/** ブロックのソート */
	private static int sortBlock(CharacterIcon _iconA, CharacterIcon _iconB) 
	{
		if (_iconA.charaData.totalStatus.getBlockStatus() < _iconB.charaData.totalStatus.getBlockStatus())
		{
			return 1;
		}
		else if (_iconA.charaData.totalStatus.getBlockStatus() > _iconB.charaData.totalStatus.getBlockStatus())
		{
			return -1;
		}
		// 同等であればキャラクターIDを伴って返す
		return sortCharacterID(_iconA, _iconB); 
	}
	
	/** パワーのソート */
	private static int sortPow(CharacterIcon _iconA, CharacterIcon _iconB) 
	{
		if (_iconA.charaData.totalStatus.power < _iconB.charaData.totalStatus.power)
		{
			return 1;
		}
		else if (_iconA.charaData.totalStatus.power > _iconB.charaData.totalStatus.power)
		{
			return -1;
		}
		// 同等であればキャラクターIDを伴って返す
		return sortCharacterID(_iconA, _iconB); 
	}
	
	/** スピードのソート */
	private static int sortSpd(CharacterIcon _iconA, CharacterIcon _iconB) 
	{
		if (_iconA.charaData.totalStatus.speed < _iconB.charaData.totalStatus.speed)
		{
			return 1;
		}
		else if (_iconA.charaData.totalStatus.speed > _iconB.charaData.totalStatus.speed)
		{
			return -1;
		}
		// 同等であればキャラクターIDを伴って返す
		return sortCharacterID(_iconA, _iconB);
	}
	
	/** テクニックのソート */
	private static int sortTechnique(CharacterIcon _iconA, CharacterIcon _iconB) 
	{
		if (_iconA.charaData.totalStatus.technique < _iconB.charaData.totalStatus.technique)
		{
			return 1;
		}
		else if (_iconA.charaData.totalStatus.technique > _iconB.charaData.totalStatus.technique)
		{
			return -1;
		}
		// 同等であればキャラクターIDを伴って返す
		return sortCharacterID(_iconA, _iconB); 
	}
	
	/** ブレインのソート */
	private static int sortBrain(CharacterIcon _iconA, CharacterIcon _iconB) 
	{
		if (_iconA.charaData.totalStatus.brain < _iconB.charaData.totalStatus.brain)
		{
			return 1;
		}
		else if (_iconA.charaData.totalStatus.brain > _iconB.charaData.totalStatus.brain)
		{
			return -1;
		}
		// 同等であればキャラクターIDを伴って返す
		return sortCharacterID(_iconA, _iconB); 
	}
	
	/** スタミナのソート */
	private static int sortStamina(CharacterIcon _iconA, CharacterIcon _iconB) 
	{
		if (_iconA.charaData.totalStatus.staminaMax < _iconB.charaData.totalStatus.staminaMax)
		{
			return 1;
		}
		else if (_iconA.charaData.totalStatus.staminaMax > _iconB.charaData.totalStatus.staminaMax)
		{
			return -1;
		}
		// 同等であればキャラクターIDを伴って返す
		return sortCharacterID(_iconA, _iconB); 
	}
	
	/** ジャンプのソート */
	private static int sortJump(CharacterIcon _iconA, CharacterIcon _iconB) 
	{
		if (_iconA.charaData.totalStatus.jump < _iconB.charaData.totalStatus.jump)
		{
			return 1;
		}
		else if (_iconA.charaData.totalStatus.jump > _iconB.charaData.totalStatus.jump)
		{
			return -1;
		}
		// 同等であればキャラクターIDを伴って返す
		return sortCharacterID(_iconA, _iconB); 
	}


	/// <summary>
	/// キャラクターアイコン更新時の処理(足りないアイコンを生成する)
	/// </summary>
	private void updateCharacterList()
	{
		// Only adds icons; icons for characters no longer in the list stay in place.
		foreach(KeyValuePair<int,CharaData> item in AppMgr.charaDataList)
		{
			//足りないキャラクターアイコンを生成
			var timeName = item.Value.masterCharaId.ToString ("000");
			if (iconList.ContainsKey (timeName) == false) {
				CharacterIcon	icon = Instantiate(Resources.Load<CharacterIcon>("Prefab/TeamOrganize/CharacterIcon")) as CharacterIcon;
				icon.gameObject.transform.GetComponent<UIButtonLongTap>().enabled = false;
				icon.gameObject.transform.GetComponent<BoxCollider>().enabled = true;
				icon.gameObject.transform.GetComponent<UIButton>().onClick.Add (eventIconTap);
				icon.changeCharaInfo( item.Value);
				icon.updateView();
				icon.gameObject.name = timeName;
				icon.gameObject.transform.parent = listGrid.gameObject.transform;
				icon.gameObject.transform.localScale = Vector3.one;
				//キャラクターレベル経験値バー
				icon.progressLVBar.gameObject.SetActive(true);
				// The casts avoid integer division: exp 30 and expMax 120 give 0.25.
				icon.progressLVBar.setValue((float)item.Value.totalStatus.exp / (float)item.Value.totalStatus.expMax);

				// The list is re-sorted after each new icon rather than once at the end.
				iconList.Add (timeName, icon);

				//ソート
				sortCharacterList ();
			}
		}
	}

	/// <summary>
	/// プレゼントボタンを押した時のイベント
	/// </summary>
	private void pushPresentBoxBtn(){
		// Opens the present window from the header button.
		header.presentBox.openWindow ();
	}

	/// <summary>
	/// プレゼントポップアップが閉じた時のイベント
	/// </summary>
	private void presentNoPopupCloseEvent()
	{
		// Icons are added first, so characters received as presents appear before the window
		// closes.
		updateCharacterList ();
		header.presentBox.updateBalloon ();
		header.presentBox.closePresnetWindow ();

		header.startBackKey ("メンバー一覧");
		header.hideExplanatory ();
	}
}
