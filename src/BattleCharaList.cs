/*
 * Lists opponents the player can battle and opens a confirmation popup before the battle starts.
 * Start caches child components by path and then deactivates the object, so it stays hidden until
 * openWindow turns it on. addChara puts each entry under the grid, keyed by user ID.
 * openConfirmWindow records the chosen opponent in AppMgr and copies that entry into the popup's
 * detail component. tapBtn then checks convention points or league tickets, and either asks the
 * scene manager to start the battle or opens a recovery popup. openWindow and backWindow share the
 * position tween's onFinished list: closing adds activeOff and opening removes it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 戦える選手リストクラス
/// </summary>
public class BattleCharaList : MonoBehaviour
{
	private UIGrid					listGrid;				// 一覧表示グリッド
	private TweenPosition			posTween;				// チーム編成ポジショントゥイーン
	private GameObject				noCharaWindow;			// 戦える選手ウィンドウ
	private TweenScale				battleConfirmWindow;	// 対戦確認ウィンドウトゥイーン
	private LeagueCharaDetail		charaDetailScript;		// キャラ情報スクリプト
	private GameObject				popUpWindow;			// ポップアップ
	private LeagueMgr				leagueMgr;				// リーグマネジャー
	/// <summary>
	/// Set from outside this class; openWindow scrolls it back to its start each time the list
	/// opens.
	/// </summary>
	public UIScrollView scroll;
	// 選手データリスト
	private Dictionary<int, LeagueCharaDetail> charaDataList = new Dictionary<int, LeagueCharaDetail>();

	/// <summary>
	/// Every lookup is by child path, so renaming "Scroll View/Grid", "Window/ConfirmWindow",
	/// "CharaDetail" or "NoDataWindow" in the hierarchy breaks this class.
	/// </summary>
	void Start ()
	{
		// 一覧用グリッド
		listGrid = gameObject.transform.FindChild("Scroll View/Grid").GetComponent<UIGrid>();
		// ポジショントゥイーン
		posTween = gameObject.GetComponent<TweenPosition>();
		// ConfirmWindow
		battleConfirmWindow = gameObject.transform.FindChild("Window/ConfirmWindow").GetComponent<TweenScale>();
		// CharaDetail
		charaDetailScript = battleConfirmWindow.transform.FindChild("CharaDetail").GetComponent<LeagueCharaDetail>();
		// 戦える選手なしのウィンドウ
		noCharaWindow = gameObject.transform.FindChild("NoDataWindow").gameObject;
		// リーグマネージャー
		leagueMgr = AppMgr.getSceneBaseManager() as LeagueMgr;
		// Deactivating at the end of Start keeps the list hidden after its references are cached.
		gameObject.SetActive(false);
	}

	#region プロパティ

	#endregion

	#region メソッド
	/// <summary>
	/// データ追加メソッド
	/// </summary>
	/// <param name="icon">LeagueCharaDetailクラスのスクリプト</param>
	public bool addChara(LeagueCharaDetail icon)
	{
		// User IDs must be unique; a duplicate is logged and rejected, and the entry is not
		// reparented.
		if(charaDataList.ContainsKey(icon.getUserID()))
		{
			AppMgr.DebugLog(SurfDef.DebugLogType.ERROR,"userID conflict id = "+icon.getUserID());
			return false;
		}
		// elementをgrid以下の階層におく
		icon.transform.parent = listGrid.transform;
		icon.transform.localScale = Vector3.one;
		
		Vector3 pos = new Vector3 ();
		// Count is read before Add, so the first entry sits at y 0 and the third at -2 ×
		// CHARA_ICON_HEIGHT; Reposition below lays the grid out again anyway.
		pos.y = -charaDataList.Count * LeagueDef.CHARA_ICON_HEIGHT;
		icon.transform.localPosition = pos;
		charaDataList.Add (icon.getUserID (), icon);
		// On a long tap, the entry passes its own character icon as the event parameter.
		icon.setLongTapEvent(icon.charaIcon);
		// 戦える選手が表示されている場合は非表示にする
		noCharaWindow.SetActive(false);

		// Gridのパネル再配置
		listGrid.Reposition();
		
		return true;
	}
	
	/// <summary>
	/// 対戦確認ウィンドウ展開メソッド
	/// </summary>
	public void openConfirmWindow (LeagueCharaDetail icon)
	{
		// 今使ってるシーンがコンベンションなら
		if (AppMgr.nowScene == SurfDef.Scene.SCENE_CONVENTION) 
		{
			// コンベンションで戦う敵に選んだキャラのユーザーIDを保存する
			AppMgr.conventionEnemyID = icon.getUserID ();
			// Only convention battles carry the point value the opponent is worth.
			AppMgr.conventionEnemyGetPoint = icon.conventionGetPointValue;
		}
		else
		{
			// 対戦する敵のユーザーIDを保存する
			AppMgr.leagueEnemyUserID = icon.getUserID ();
		}

		// キャラ詳細データを上げる
		if (icon.isConventionView) 
		{
			// The entry's own convention flag decides whether the popup also fills its convention
			// layout.
			charaDetailScript.setData(icon, true);
		} 
		else
		{
			charaDetailScript.setData(icon, false);
		}
		// setData does not copy the icon's user ID, so it is set here, and that also redraws the
		// popup.
		charaDetailScript.setUserID (icon.getUserID ());
		// キャラクターアイコンにロングタップイベントを付ける
		charaDetailScript.setLongTapEvent(icon.charaIcon);
		// ウィンドウ展開
		battleConfirmWindow.PlayForward ();
		return;
	}

	/// <summary>
	/// 画面を開くメソッド
	/// </summary>
	public void openWindow ()
	{
		// 表示状態にする
		gameObject.SetActive (true);
		// データがなかったら表示状態にする
		EventDelegate.Remove(posTween.onFinished, new EventDelegate.Callback(activeOff));
		// The Remove above drops the activeOff that backWindow registered, so the forward tween's
		// finish does not hide the list again.
		noCharaWindow.SetActive(false);
		// With no entries, the "no opponents" window is shown instead of an empty grid.
		if (charaDataList.Count <= 0) 
		{
			noCharaWindow.SetActive(true);
		}

		// トゥイーン再生
		posTween.PlayForward ();
		scroll.ResetPosition();
	}

	/// <summary>
	/// 画面を閉じるメソッド
	/// </summary>
	public void backWindow ()
	{

		// 画面を閉じる
		EventDelegate.Add(posTween.onFinished, new EventDelegate.Callback(activeOff));
		// activeOff was added just before this, so the object deactivates only after the slide-out
		// ends.
		posTween.PlayReverse ();
	}

	/// <summary>
	/// 対戦確認ウィンドウから対戦相手リストに戻るメソッド
	/// </summary>
	public void backBattleConfirmWindow ()
	{
		// A zero scale hides the popup at once, with no tween.
		battleConfirmWindow.transform.localScale = Vector3.zero;
	}

	/// <summary>
	/// 非表示状態にするメソッド
	/// </summary>
	public void activeOff()
	{
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// ボタンタップ処理
	/// </summary>
	public void tapBtn ()
	{
		// The action is chosen by the name of the button that fired the event.
		string buttonName = UIButton.current.name;
		
		switch (buttonName) {
		// 対戦ボタン押したら対戦する
		case "YesBtn" :
			if (AppMgr.nowScene == SurfDef.Scene.SCENE_CONVENTION) 
			{
				ConventionMgr convenMgr = (ConventionMgr)AppMgr.getSceneBaseManager ();
				// With no champion points left, header and footer colliders are re-enabled and the
				// point-recovery popup opens instead of a battle.
				if (AppMgr.userData.championPoint > 0)
				{
					convenMgr.webCallBattleFriendList ();
					battleConfirmWindow.PlayReverse ();
				} 
				else
				{
					convenMgr.header.collideEnableAll (true,true);
					convenMgr.footer.collideEnable (true);
					convenMgr.pointPlusPopup.openWindow ();
					battleConfirmWindow.PlayReverse ();
				}
			}
			else
			{
				// 残数を見て対戦できるか確認（対戦前にできなくなるので再度ここでチェックする必要はない予定）
				if (AppMgr.userData.leagueTicketNow > 0)
				{
					leagueMgr.webCallBattleFriendList ();
					battleConfirmWindow.PlayReverse ();
				} 
				else
				{
					// The ticket-loss sub-tutorial plays only when SetPass returns true.
					if( TutorialMgr.Instance.SetPass( TutorialDef.SUB_TUTORIAL_TYPE.LEAGUETICKET_LOSS) ){
						SubTutorial.Play( TutorialDef.SERIF_CAT.LEAGUETICKET_LOSS , leagueMgr , 20 , null );
					}
					// ヘッダーを取得し、ポップアップを開く
					battleConfirmWindow.PlayReverse ();
					AppMgr.getSceneBaseManager ().header.openAPRecoveryWindow (MasterDataItem.ItemType.RECOVERY_LEAGUE);
				}
			}
			break;
		// キャンセルボタン押したら確認ウィンドウを破棄
		case "NoBtn" :
			battleConfirmWindow.PlayReverse ();
			return;
		default :
			AppMgr.DebugLog( SurfDef.DebugLogType.ERROR, "unknown UIButton.current.name=" + buttonName );
			break;
		}
	}
	
	/// <summary>
	/// ポップアップからキャラ詳細を取得するメソッド
	/// </summary>
	public LeagueCharaDetail getEnemyData ()
	{
		// Holds whatever the most recent openConfirmWindow copied into the popup.
		return charaDetailScript;
	}
	#endregion
}
