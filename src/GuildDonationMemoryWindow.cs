/*
 * Builds a grid of icons for the owned memory cards in AppMgr.memoryDataList, lets the player pick
 * up to five in tap order, and posts their masterMemoryIDs to the guild donate API.
 * m_memoryDataList records which cards already have icons, m_DonationMemoryList finds an icon by
 * userMemoryID, and the selection is held twice: keyed by ID and in tap order. The confirmation
 * text depends on whether the picked cards are equipped, rare or dressed. After the server
 * replies, the sent cards leave the global list and every icon is destroyed, so the next open
 * builds the grid again. Grid order comes from the sortType field through CompareSortFunction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class GuildDonationMemoryWindow : MonoBehaviour
{
	/// <summary>
	/// Holds a slide-in tween and a scrollable grid of owned memory cards; up to five can be picked
	/// and sent together.
	/// </summary>
	public TweenPosition m_TweenPosition;
	public UIScrollBar m_ScrollBar;
	public UIGrid m_Grid;
	/// <summary>
	/// Shows the selection count as "n/5".
	/// </summary>
	public UILabel m_SelectNumLabel;			// 回帰のメモリー選択数
	/// <summary>
	/// Enabled only while at least one card is selected.
	/// </summary>
	public UIButton m_SelectOKBton;

	public UIButton m_SortBtn;       // ソートボタン
	public UILabel m_SortLabel;      // ソートボタンのラベル

	// 寄付可能なメモリー
	private Dictionary<int, MemoryIcon> m_DonationMemoryList = new Dictionary<int, MemoryIcon>();

	// 選んだメモリーのリスト // userMemoryIDをIntで持っている
	private Dictionary<int, MemoryIcon> m_SelectMemoryList = new Dictionary<int, MemoryIcon> ();

	// 所持メモリリスト
	private List<MemoryData> m_memoryDataList = new List<MemoryData>();

	// 何番目にタップされたかを取るリスト
	private List<MemoryIcon> m_SelectMemoryNoList = new List<MemoryIcon>();

	// 確認ポップアップ
	private PopUpWindow m_ConfirmationPopUp;

	// ソート用クラス
	private PopUpSort popupSort;
	
	// デフォルトに持つオブジェクトの名前
	private string m_SortDefaultName = "MemoryIcon";

	// ソートのタイプ
	private SortDef.SortType sortType = SortDef.SortType.LV;

	// ウインドウを開く
	public void open()
	{
		
		// メモリーアイコンの画像がないなら生成
		memoryIconReload ();
		
		// ソートを行う
		m_Grid.onCustomSort = CompareSortFunction;
		// open sorts and resets the scroll bar again after memoryIconReload has done both, then
		// clears any earlier selection before the window slides in.
		m_Grid.repositionNow = true;
		m_Grid.Reposition ();
		
		// スクロールバーをリセット
		m_ScrollBar.value = 0.0f;
		
		// メモリーの色などを初期化
		tapSelectClear ();

		// The tween's own object is shown and hidden here, not this component's gameObject.
		// Clearing onFinished stops a hide handler left by an earlier close from firing when this
		// forward play ends.
		m_TweenPosition.gameObject.SetActive (true);
		m_TweenPosition.onFinished.Clear ();
		m_TweenPosition.PlayForward ();
	}

	// ウインドウを閉じる
	public void close()
	{
		// The object is hidden only when the reverse slide finishes.
		m_TweenPosition.onFinished.Clear ();
		EventDelegate.Add (m_TweenPosition.onFinished, delegate () {
			m_TweenPosition.gameObject.SetActive (false);
		});
		m_TweenPosition.PlayReverse ();
	}

	// 作成したリストを更新する
	public void memoryIconReload()
	{
		// AppMgrのメモリーリストから、表示されていないメモリーを見つける
		foreach (MemoryData memoryData in AppMgr.memoryDataList.Values) {
			// メモリーリストから、表示されていないメモリーを見つける
			if(!m_memoryDataList.Contains(memoryData)){
				
				// メモリーを生成
				MemoryIcon memory = MemoryIcon.createInstance(m_Grid.transform, Vector3.zero, Vector3.one, memoryData, MemoryIconDef.FrameType.CROSS, null);

				// メモリーを初期化する
				memory.init(memoryData);
				
				// 選択しない状態にする
				memory.setSelected(false);
				
				// 画像取得
				memory.startTextureUpdateLoad();

				// ドラッグスクロールを有効化
				memory.dragScrollView.enabled = true;

				// タップで選択
				EventDelegate.Add(memory.iconTapBtn.onClick, new EventDelegate.Callback(tapMemoryIcon));

				// メモリーのリストに追加する
				m_memoryDataList.Add(memoryData);
				// Keyed by userMemoryID, which is unique per owned card.
				m_DonationMemoryList.Add(memory.memoryData.userMemoryID, memory);
			}
		}
		
		// ソートを行う
		m_Grid.onCustomSort = CompareSortFunction;
		// The reload only adds icons, so calling it on every open creates no duplicates. Icons
		// whose data has left the global list remain until webCallBackDonationMemory clears
		// everything.
		m_Grid.repositionNow = true;
		m_Grid.Reposition ();
		
		// スクロールバーをリセット
		m_ScrollBar.value = 0.0f;
	}

	// 送る画像をタップされたとき
	public void tapMemoryIcon()
	{
		// The MemoryIcon must sit on the same object as the button that raised the click.
		MemoryIcon memoryIcon = UIButton.current.GetComponent<MemoryIcon>(); 

		// 自分が選択済みなら
		if (memoryIcon.isSelected()) {
			// Removing a card renumbers the rest so numbers stay 1..n with no gaps.
			m_SelectMemoryList.Remove(memoryIcon.memoryData.userMemoryID);
			// The tap-order list is renumbered from 1 after a removal. Example: A, B and C are
			// numbered 1, 2 and 3; untapping B leaves A as 1 and C as 2.
			m_SelectMemoryNoList.Remove (memoryIcon);

			// 何番目にタップしたのかを表示し直す
			for (int no = 0; no < m_SelectMemoryNoList.Count; no++) {
				m_SelectMemoryNoList [no].setSelectedNum (no + 1);
			}
			
			// 選択色を戻す
			memoryIcon.setSelected (!memoryIcon.isSelected ());
			
			// 選択数を更新する
			m_SelectNumLabel.text = m_SelectMemoryList.Count.ToString () + "/5";
		}
		// 自分が選択済みでないなら && 選択数がMAX未満なら
		else if (m_SelectMemoryList.Count < 5) {
			// The else-if is reached only for a card that is not selected, so Add never meets a
			// duplicate key. When five cards are already picked, the tap changes nothing except
			// the button state below.
			m_SelectMemoryList.Add (memoryIcon.memoryData.userMemoryID, memoryIcon);
			m_SelectMemoryNoList.Add (memoryIcon);

			// 何番目にタップしたのかを表示
			memoryIcon.setSelectedNum (m_SelectMemoryList.Count);
			
			// 選んだ色に変える
			memoryIcon.setSelected (!memoryIcon.isSelected ());
			
			// 選択数を更新する
			m_SelectNumLabel.text = m_SelectMemoryList.Count.ToString () + "/5";
		}

		// 一個でも選択しているのなら
		if (m_SelectMemoryList.Count > 0) {
			// ボタンの色を変更
			m_SelectOKBton.setBtnColorInChild (Color.white, true);
			// The OK button follows the count on every tap, including a tap that was ignored.
			m_SelectOKBton.isEnabled = true;
		} else {
			// ボタンの色を変更
			m_SelectOKBton.setBtnColorInChild (Color.gray, true);
			m_SelectOKBton.isEnabled = false;
		}
	}

	// 送る画像選択を全解除する
	public void tapSelectClear()
	{
		// Both selection lists are cleared together so they stay in step.
		foreach (MemoryIcon memoryIcon in m_DonationMemoryList.Values) 
		{
			memoryIcon.setSelected (false);
		}
		m_SelectMemoryList.Clear ();
		m_SelectMemoryNoList.Clear ();
		m_SelectNumLabel.text = "0/5";

		m_SelectOKBton.setBtnColorInChild (Color.gray, true);
		m_SelectOKBton.isEnabled = false;
	}

	// 送る画像を選択する
	public void tapSelectOK()
	{
		// 確認するIDを初期化・・・終了ID入っている
		GuildDef.DonationConfirmationID confirmationID = GuildDef.DonationConfirmationID.END_TEXT;

		// 選んだメモリーを見て、どの確認を行えばいいか決める
		foreach (MemoryIcon memoryIcon in m_SelectMemoryList.Values) {

			// A card whose data is null is skipped. If every picked card is skipped, the result
			// stays END_TEXT.
			if (memoryIcon.GetMemoryData () != null)
			{
				// 装備が入っているなら
				if(memoryIcon.GetMemoryData().isEquipment)
				{
					// Later cards can overwrite the result; a dressed card sets DRESS, which a
					// later equipped card can replace.
					confirmationID = GuildDef.DonationConfirmationID.EQUIP;
				}
				
				// レアリティが高いなら
				if(memoryIcon.GetMemoryData().rarity > 2)
				{
					// 上の装備のIDが入っているか
					if(confirmationID == GuildDef.DonationConfirmationID.EQUIP)
					{
						// Worked case: an equipped card with rarity 3 gives EQUIP and then
						// EQUIP_AND_RARITY. A later plain card with rarity 3 leaves that value,
						// because RARITY only replaces END_TEXT or EQUIP.
						confirmationID = GuildDef.DonationConfirmationID.EQUIP_AND_RARITY;
					}
					else if(confirmationID != GuildDef.DonationConfirmationID.DRESS &&
					        confirmationID != GuildDef.DonationConfirmationID.EQUIP_AND_RARITY)
					{
						confirmationID = GuildDef.DonationConfirmationID.RARITY;
					}
				}
				
				//着せ替えが入っているなら
				if(memoryIcon.getMemoryData().dressId1 != 0 ||
				   memoryIcon.getMemoryData().dressId2 != 0 ||
				   memoryIcon.getMemoryData().dressId3 != 0 ||
				   memoryIcon.getMemoryData().dressId4 != 0 ||
				   memoryIcon.getMemoryData().dressId5 != 0 ||
				   memoryIcon.getMemoryData().dressId6 != 0)
				{
					// 巻き戻しIDに着せ替えIDを入れる
					confirmationID = GuildDef.DonationConfirmationID.DRESS;
				}
			}
		}
		string text = string.Empty; 

		// ＩＤによってテキストを変えれるように設定する
		switch (confirmationID) {
		// The four special cases share one body: their own sentence followed by the shared closing
		// sentence.
		case GuildDef.DonationConfirmationID.EQUIP:
		case GuildDef.DonationConfirmationID.RARITY:
		case GuildDef.DonationConfirmationID.DRESS:
		case GuildDef.DonationConfirmationID.EQUIP_AND_RARITY:
			// The enum values double as indexes into the text array; index 6 is appended as the
			// shared closing sentence.
			text = GuildDef.DONATION_CONFIRMATION_TEXT[(int)confirmationID];	// 上のＩＤと同じ配列番号が入っているので、キャストして使う
			text += GuildDef.DONATION_CONFIRMATION_TEXT [6];
			break;
		// Reached with END_TEXT, when no picked card is equipped, rare or dressed.
		default:
			text = GuildDef.DONATION_CONFIRMATION_TEXT [1];	// 何も装備していない
			break;
		}

		// 確認ポップアップが全然入ってなかったら
		if (m_ConfirmationPopUp == null) {
			// The popup is created once, on the NGUI root, and reused on later taps.
			m_ConfirmationPopUp = PopUpWindow.createInstance (AppMgr.getSceneBaseManager ().objNGUIRoot.transform, 35);
		}

		// テキストを変更する
		m_ConfirmationPopUp.setText ("確認", text);
		m_ConfirmationPopUp.setBtnOkEvent(new EventDelegate.Callback(pushConfirmationOK));
		m_ConfirmationPopUp.open();

	}
	
	// 確認ポップアップで押された時
	private void pushConfirmationOK()
	{
		// The scene manager must be a GuildMgr, or this cast throws.
		GuildMgr guildMgr = (GuildMgr)AppMgr.getSceneBaseManager ();

		// サーバーに通信するためのポップアップを表示
		guildMgr.openCircleLoading (0.502f);

		// 送る画像のマスターメモリーＩＤを「,」でくっつける
		string memoryIDs = string.Empty;

		// The posted list holds masterMemoryIDs joined by commas, e.g. "12,40,7", in dictionary
		// order.
		foreach (MemoryIcon memoryIcon in m_SelectMemoryList.Values) {
			// 空白じゃないなら「,」を加える
			if(memoryIDs != string.Empty){
				// The comma is added before every ID except the first, so no separator trails.
				memoryIDs += ",";
			}
			memoryIDs += memoryIcon.memoryData.masterMemoryID.ToString ();
		}

		WWWForm postData = new WWWForm ();
		postData.AddField ("guild_id", AppMgr.userData.m_GuildID);
		// send_type 2 marks a memory donation.
		postData.AddField ("send_type", 2);
		// send_id carries the comma-joined ID string here, where the coin window sends a number.
		postData.AddField ("send_id", memoryIDs);
		
		// The client is stored on guildMgr before the call.
		guildMgr.webClient = WebClient.GetComponent ();
		guildMgr.webClient.callWebApi (AppMgr.GetWebServerApiAddr () + "guild/donate", new WebClient.CallBackMethod(webCallBackDonationMemory), postData);
	}

	// 送り終わったら
	public void webCallBackDonationMemory(string text)
	{
		// The reply must be a JSON object holding rank, exp and max_exp.
		Dictionary<string, object> dic = Json.Deserialize (text) as Dictionary<string, object>;
		
		// 全メモリー情報から情報を消す
		foreach (MemoryIcon memoryIcon in m_SelectMemoryList.Values) {
			// Sent cards are dropped from the global list by userMemoryID.
			AppMgr.memoryDataList.Remove(memoryIcon.memoryData.userMemoryID);
		}

		// MiniJSON returns numbers as long or double, so Convert.ToInt32 is used instead of a
		// cast.
		int rank = Convert.ToInt32(dic["rank"]);
		int exp = Convert.ToInt32(dic["exp"]);
		int max_exp = Convert.ToInt32(dic["max_exp"]);

		// ギルドの最大経験値を取得
		GuildMgr guildMgr = (GuildMgr)AppMgr.getSceneBaseManager ();

		// ギルドのレベルと経験値を設定しなおし、表示する
		guildMgr.m_GuildTop.setGuildLvExp (rank, exp, max_exp);

		// ウインドウを閉じる
		close ();

		// Every card is destroyed and both lists cleared, so the next open rebuilds the grid from
		// the updated global list.
		m_memoryDataList.Clear ();
		// Both lists are emptied, so memoryIconReload treats every remaining card as new.
		m_DonationMemoryList.Clear ();

		// カードを削除する
		foreach(Transform memory in m_Grid.transform)
		{
			// Unity's Destroy takes effect after the current frame, so the children stay in place
			// while this loop walks them.
			Destroy(memory.gameObject);
		}

		// The loading indicator is hidden while the close tween is still playing.
		guildMgr.hideCircleLoading ();
	}

	// ソートボタンをタップしたときに呼ばれる関数
	public void tapSortButton()
	{

		// ソートの変数が入ってなかったら
		if (popupSort == null)
		{
			// ソート作成していなかったら作る
			GuildMgr guildMgr = (GuildMgr)AppMgr.getSceneBaseManager ();
			
			// ソートを行う変数を作成
			Dictionary<SortDef.SortType, string> dicSortMenu = new Dictionary<SortDef.SortType, string>();
			
			// すべてのソートタイプが入っているDictionaryを作る
			// Schoolは例外なので入れない
			for(SortDef.SortType i = SortDef.SortType.TOTAL; i < SortDef.SortType.EXEPTION; i = i + 1)
			{
				// 入れる
				switch (i)
				{
				// SCHOOL never gets a menu entry. The loop stops before EXEPTION, so that value is
				// not offered either.
				case SortDef.SortType.SCHOOL:
					
					// 処理スルー
					break;
				default:
					
					// The enum value serves as the index into SORT_NAME.
					dicSortMenu.Add (i, SortDef.SORT_NAME[(int)i] );
					
					break;
				}
				
			}
			
			// ソートする変数の生成
			popupSort = PopUpSort.createInstance ( guildMgr.objNGUIRoot.transform , SortDef.SORT_NAME[0] , SortDef.SortType.TOTAL ,17);
			
			// ソートする変数にソートする内容を入力
			popupSort.setInfo (dicSortMenu, new EventDelegate.Callback(DecisionSortBtn), null);
		}
		
		// ソートする存在を開く
		popupSort.openPopup ();
	}

	// ソートが決まった時
	private void DecisionSortBtn()
	{

		// The chosen type is read from PopUpSort's static field.
		sortType = PopUpSort.nowSortType;

		// ソートする
		Sort (sortType);
	}

	// ソートを行う
	public void Sort(SortDef.SortType type = SortDef.SortType.LV)
	{
		// ソートを行う
		m_Grid.onCustomSort = CompareSortFunction;
		// The type parameter is not read. The order and the label both use the field sortType, so
		// it must be set before the call.
		m_Grid.Reposition ();
		
		// ソートのボタンを変更
		m_SortLabel.text = String.Format (SortDef.CHANGE_VIEW_TEXT, SortDef.SORT_NAME [(int)sortType]);
	}

	// ソートの関数 / TotalData
	private int CompareSortFunction(Transform a, Transform b)
	{
		
		// キャラクターのIconが入っていない時はソートで除く
		if (a.name.IndexOf (m_SortDefaultName) == -1) {
			// Children that are not memory icons sort ahead of icons. When both are non-icons, the
			// result is -1 whichever comes first.
			return -1;
		} else if (b.name.IndexOf (m_SortDefaultName) == -1) {
			return 1;
		}
		
		// それぞれメモリーアイコンに変換
		MemoryIcon memoryIconA = a.GetComponent<MemoryIcon> ();
		// Each compared child must carry a MemoryIcon once its name contains the default name.
		MemoryIcon memoryIconB = b.GetComponent<MemoryIcon> ();
		
		// それぞれメモリ－データを入力
		MemoryData memoryDataA = memoryIconA.GetMemoryData ();
		MemoryData memoryDataB = memoryIconB.GetMemoryData ();
		
		// The field sortType picks the comparison, so it can change between calls without the grid
		// being rebuilt.
		switch (sortType) {
			
			// TOTAL
		case SortDef.SortType.TOTAL:
			
			return SortCaluculation.CompareByTotal (memoryDataA, memoryDataB);
			
			
			// LV
		case SortDef.SortType.LV:
			
			return SortCaluculation.CompareByLevel (memoryDataA, memoryDataB);
			
			// レアリティ
		case SortDef.SortType.RARITY:
			
			return SortCaluculation.CompareByRarity (memoryDataA, memoryDataB);
			
			// 入手
		case SortDef.SortType.GET:
			
			return SortCaluculation.CompareByGet (memoryDataA, memoryDataB);
			
			// ふぁぼ
		case SortDef.SortType.FAVORITE:
			
			// The favorite comparison also takes the icons, not only their data.
			return SortCaluculation.CompareByFavorite (memoryIconA, memoryIconB, memoryDataA, memoryDataB);
			
			// サーブ
		case SortDef.SortType.SERVE:
			
			return SortCaluculation.CompareByServe (memoryDataA, memoryDataB);
			
			// レシーブ
		case SortDef.SortType.RECEIVE:
			
			return SortCaluculation.CompareByReceive (memoryDataA, memoryDataB);
			
			// トス
		case SortDef.SortType.TOSS:
			
			return SortCaluculation.CompareByToss (memoryDataA, memoryDataB);
			
			// スパイク
		case SortDef.SortType.SPIKE:
			
			return SortCaluculation.CompareBySpike (memoryDataA, memoryDataB);
			
			// ブロック
		case SortDef.SortType.BLOCK:
			
			return SortCaluculation.CompareByBlock (memoryDataA, memoryDataB);
			
			// 攻撃
		case SortDef.SortType.POW:
			
			return SortCaluculation.CompareByPow (memoryDataA, memoryDataB);
			
			// 速度
		case SortDef.SortType.SPD:
			
			return SortCaluculation.CompareBySpd (memoryDataA, memoryDataB);
			
			// 技術
		case SortDef.SortType.TEC:
			
			return SortCaluculation.CompareByTec (memoryDataA, memoryDataB);
		
		// 闘気
		case SortDef.SortType.BRN:
			
			return SortCaluculation.CompareByBrn (memoryDataA, memoryDataB);
			
			// 体力
		case SortDef.SortType.STM:
			
			return SortCaluculation.CompareByStm (memoryDataA, memoryDataB);
			
			// ジャンプ力
		case SortDef.SortType.JMP:
			
			return SortCaluculation.CompareByJmp (memoryDataA, memoryDataB);
			
			
			// ＩＤが若いほど
		case SortDef.SortType.ID:
			
			return SortCaluculation.CompareByCharacterId (memoryDataA, memoryDataB);
			
			// なし
		default:
			
			// Types without a case count as equal, which leaves the order to the grid's own sort.
			return 0;
		}
	}
}
